namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model.ActivitySettings
{
    /// <summary>
    /// The settings of an event-driven initializer activity, as its activity definition stream holds them (JSON).
    /// </summary>
    public class EventDrivenInitializerSettings
    {
        /// <summary>
        /// Becomes the DocumentName of the prefilled metadata.
        /// </summary>
        public string RootDocumentName { get; set; }

        /// <summary>
        /// Comma-separated names of the custom values to prefill.
        /// </summary>
        public string PrefillCustomValues { get; set; }

        /// <summary>
        /// Initialized here so the settings can be read without a null check when the JSON leaves
        /// this object out.
        /// </summary>
        public ClassificationSettings ClassificationSettings { get; set; } = new ClassificationSettings();
    }
}
