namespace Coffee.UIExtensions
{
    /// <summary>
    /// Color mode.
    /// </summary>
    public enum ColorMode
    {
        /// <summary>
        /// Multiply is 0, so any unset ColorMode value reads as Multiply.
        /// </summary>
        Multiply,
        Fill,
        Add,
        Subtract
    }
}
