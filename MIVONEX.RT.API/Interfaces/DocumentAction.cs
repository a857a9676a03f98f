namespace MIVONEX.RT.API.Interfaces
{
    /// <summary>
    /// The document action a <see cref="DocumentEventArgs"/> reports.
    /// </summary>
    internal enum DocumentAction
    {
        /// <summary>
        /// Load is zero, the default value of an unset DocumentAction.
        /// </summary>
        Load,
        Save,
        CustomAction
    }
}
