namespace MIVONEX.RT.API.Document
{
    using MIVONEX.RT.API.Document.Model;

    /// <summary>
    /// Represents a custom value with a key and a string value
    /// </summary>
    public class MIVONEXCustomValue : ModelObject
    {
        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public string Key
        {
            get { return this.GetValue<string>("Key"); }
            internal set { this.SetValue("Key", value); }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value
        {
            get { return this.GetValue<string>("Value"); }
            set { this.SetValue("Value", value); }
        }

        /// <summary>
        /// Initializes this instance with the specified key value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        internal void init(string key, string value)
        {
            // Key is set only here or through the internal setter, so outside the assembly it is
            // fixed once init has run.
            this.Key = key;
            this.Value = value;
        }

        /// <summary>
        /// Provide a string representation of the instancee.
        /// </summary>
        /// <returns>a string</returns>
        public override string ToString()
        {
            // Key is not read while the instance reports it is not loaded, so an unloaded instance
            // still has a printable form.
            if (!IsLoaded)
            {
                return "Custom value is not loaded";
            }

            return string.Format("Custom Value (Key: {0})", this.Key);
        }
    }
}
