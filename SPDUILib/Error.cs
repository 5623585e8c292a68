namespace SPDUILib
{
    /// <summary>
    /// Return codes of the UI library.
    /// </summary>
    public static class Error
    {
        /// <summary>
        /// The call succeeded.
        /// </summary>
        public const long SPDCRTN_NOERROR = 0;
    }
}
