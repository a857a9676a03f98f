namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model
{
    /// <summary>
    /// The metadata of an input document prefilled from an initializer's settings, with its classification settings.
    /// </summary>
    public class MetaDataExtended : DocumentDefinition
    {
        /// <summary>
        /// Filled from ClassificationSettings.ClassificationServiceURL. The flags and CV names
        /// below come from the same settings object.
        /// </summary>
        public string ClassificationURL { get; set; }

        public string DocClassificationClassCV { get; set; }

        public bool DoDocClassification { get; set; }

        public bool DoPageClassification { get; set; }

        public string PageClassificationClassCV { get; set; }
    }
}
