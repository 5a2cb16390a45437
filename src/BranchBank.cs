namespace StarForce
{
    /// <summary>
    /// 分行信息
    /// </summary>
    public struct BranchBank
    {
        /// <summary>
        /// 分行名称
        /// </summary>
        public string Name;

        /// <summary>
        /// 分行编号
        /// </summary>
        public string No;

        /// <summary>
        /// 分行标识
        /// </summary>
        public string ID;

        /// <summary>
        /// Argument order is name, no, id; callers pass the branch code as no and license_code as
        /// id.
        /// </summary>
        public BranchBank(string name, string no, string id)
        {
            Name = name;
            No = no;
            ID = id;
        }
    }
}
