namespace Coffee.UIExtensions
{
    /// <summary>
    /// Blur mode.
    /// </summary>
    public enum BlurMode
    {
        /// <summary>
        /// None takes value 0, so an unset BlurMode field reads as None.
        /// </summary>
        None,
        FastBlur,
        MediumBlur,
        DetailBlur
    }
}
