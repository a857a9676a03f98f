namespace MIVONEX.RT.API.Activity
{
    using System;
    using System.IO;
    using System.Xml.Serialization;
    using MIVONEX.Common.DTO;
    using MIVONEX.Common.Interfaces.Activities;

    /// <summary>
    /// The base of the activity classes: loads the typed configuration the platform hands to
    /// <see cref="Initialize"/> as XML serialized bytes.
    /// </summary>
    /// <typeparam name="TActivityConfig">the type of the configuration object</typeparam>
    public abstract class ActivityConfigLoader<TActivityConfig> : ITypedActivityConfiguration<TActivityConfig>
        where TActivityConfig : class, new()
    {
        /// <summary>
        /// Gets or sets the name of the activity.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the activity instance information.
        /// </summary>
        public DtoActivityInstanceInfo ActivityInfo { get; set; }

        /// <summary>
        /// Gets the configuration loaded by <see cref="Initialize"/>.
        /// </summary>
        public TActivityConfig ActivityConfiguration { get; private set; }

        /// <summary>
        /// Loads the configuration from its XML serialized form; without one the configuration is a new instance.
        /// </summary>
        /// <param name="configuration">The serialized configuration, or null.</param>
        public virtual void Initialize(Stream configuration)
        {
            // A null stream gives default settings, so an activity without a stored configuration
            // still initializes.
            if (configuration == null)
            {
                ActivityConfiguration = new TActivityConfig();
                return;
            }

            // The XML must match TActivityConfig's root element. Otherwise Deserialize throws
            // InvalidOperationException, and ActivityConfiguration keeps its earlier value.
            var serializer = new XmlSerializer(typeof(TActivityConfig));
            // The stream is read but not closed; the caller still owns it.
            ActivityConfiguration = (TActivityConfig)serializer.Deserialize(configuration);
        }

        /// <summary>
        /// Releases the activity.
        /// </summary>
        public virtual void Dispose()
        {
            // This has an effect only when a derived class declares a finalizer; overrides should
            // call this base.
            GC.SuppressFinalize(this);
        }
    }
}
