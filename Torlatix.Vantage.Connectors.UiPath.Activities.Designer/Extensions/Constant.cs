namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Extensions
{
    /// <summary>
    /// Texts shared by the designer extensions.
    /// </summary>
    internal static class Constant
    {
        /// <summary>
        /// Error text for a Visual Basic dictionary literal whose item is not {"key", "value"}.
        /// </summary>
        public const string INVALID_VISUAL_BASIC_STRING_FORMAT = "The mapping is not a Visual Basic dictionary of the form new Dictionary(Of String, String) from {\"key\", \"value\"}.";
    }
}
