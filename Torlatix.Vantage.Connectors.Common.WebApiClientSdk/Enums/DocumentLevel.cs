namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Enums
{
    /// <summary>
    /// Where the files of a zip package go: at its root or into numbered child folders.
    /// </summary>
    public enum DocumentLevel
    {
        /// <summary>
        /// Archivator.Zip treats RootAndChildren and Children alike, with one numbered folder per
        /// file.
        /// </summary>
        Root,
        RootAndChildren,
        Children,
    }
}
