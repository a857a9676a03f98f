namespace MIVONEX.RT.API.Document
{
    using MIVONEX.RT.API.Document.Model;

    /// <summary>
    /// Class representing a field alternative
    /// </summary>
    public class MIVONEXAlternative : ModelObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXAlternative"/> class
        /// </summary>
        public MIVONEXAlternative()
            : base()
        {
            // Every new alternative starts with an empty value object whose owner is this
            // instance, so Value is non-null before any deserialization runs.
            this.Value = new MIVONEXValue(this);
        }

        /// <summary>
        /// Method is executed after automatic deserialization
        /// </summary>
        protected override void AfterDeserialization()
        {
            // The base hook runs first, then tracking is re-attached to the restored child
            // objects. Each is checked for null because either may be absent from the data.
            base.AfterDeserialization();
            if (Location != null) { TrackModifications(Location); }
            if (Value != null) { TrackModifications(Value); }

            // Restores the value's back-reference to this alternative after deserialization.
            Value.owner = this;
        }

        /// <summary>
        /// Gets the converted alternative value.
        /// </summary>
        /// <value>An instance of <see cref="MIVONEXValue"/> representing the alternative value.</value>
        /// <remarks>
        /// <para>
        /// The alternative value is typically obtained by OCR or similar process on a field location and,
        /// is, depending on the data type, converted into a specific .NET data type.
        /// </para>
        /// </remarks>
        public MIVONEXValue Value
        {
            get { return this.GetValue<MIVONEXValue>("Value"); }
            private set
            {
                // The outgoing value is detached first, so later edits to it no longer reach this
                // alternative.
                if (this.Value != null)
                {
                    this.StopTrackingModifications(this.Value);
                }

                // Tracking is attached only when SetValue reports that the value was stored.
                if (this.SetValue("Value", value))
                {
                    this.TrackModifications(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the "bounding box" of the alternative.
        /// </summary>
        /// <value>An instance of <see cref="MIVONEXBoundingBox"/> representing the area where the alternative is located.</value>
        /// <remarks>
        /// <para>
        /// The alternative location is typically obtained by OCR or similar process and contains a value
        /// indicating the area. So, when the ImageBoundingBox is assigned, the <see cref="Value"/> is
        /// typically obtained from the same process.
        /// </para>
        /// </remarks>
        public MIVONEXLocation Location
        {
            get { return this.GetValue<MIVONEXLocation>("Location"); }
            set
            {
                // Same detach-then-attach order as Value, so at most one location is tracked at a
                // time.
                if (this.Location != null)
                {
                    this.StopTrackingModifications(this.Location);
                }

                // Assigning null also goes through here; tracking is attached only when SetValue
                // reports a change.
                if (this.SetValue("Location", value))
                {
                    this.TrackModifications(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the captured alternative value.
        /// </summary>
        /// <value>A string value converted by character recognition during classification.</value>
        public string CapturedValue
        {
            get { return this.GetValue<string>("CapturedValue"); }
            set { this.SetValue("CapturedValue", value); }
        }

        /// <summary>
        /// Gets or sets the character recognition confidence.
        /// </summary>
        /// <value>The confidence level.</value>
        public double Confidence
        {
            get { return this.GetValue<double>("Confidence"); }
            set { this.SetValue("Confidence", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is an additional result with an alternate implementation of character recognition.
        /// </summary>
        public bool IsAdditionalResult
        {
            get { return this.GetValue<bool>("IsAdditionalResult"); }
            set { this.SetValue("IsAdditionalResult", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the alternative value is valid.
        /// </summary>
        public bool IsValid
        {
            get { return this.GetValue<bool>("IsValid"); }
            set { this.SetValue("IsValid", value); }
        }
    }
}
