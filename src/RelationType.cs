namespace StarForce
{
    /// <summary>
    /// Unknown is 0, so an unset relation reads as Unknown.
    /// </summary>
    public enum RelationType
    {
        /// 未知阵营
        Unknown = 0,
        /// 友好
        Friendly = 1,
        /// 中立
        Neutral = 2,
        /// 仇恨
        Hostile = 3,
    }
}
