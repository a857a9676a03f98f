namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model.ActivitySettings
{
    /// <summary>
    /// The document and page classification settings of an event-driven initializer.
    /// </summary>
    public class ClassificationSettings
    {
        /// <summary>
        /// Copied into MetaDataExtended.ClassificationURL. The two flags and the two CV names below
        /// go to the matching DoDocClassification, DoPageClassification and ClassCV members there.
        /// </summary>
        public string ClassificationServiceURL { get; set; }

        public string DocClassificationProjectCVName { get; set; }

        public bool HaveDocClassifier { get; set; }

        public bool HavePageClassifier { get; set; }

        public string PageClassificationProjectCVName { get; set; }
    }
}
