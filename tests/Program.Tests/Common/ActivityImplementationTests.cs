/*
 * Tests how a custom activity is loaded and configured: the helper resolves an entry string of
 * type name and assembly name, hands back one cached implementation per activity instance, and
 * raises ActivityInitializationException for an unknown library or an interface the type lacks.
 * InitializeSettings is expected to set the instance info, feed the serialized configuration to
 * the activity's Initialize, and then apply the variable values on top, so a variable wins over
 * the configured value.
 */
using System.IO;
using System.Xml.Serialization;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Activities;
using MIVONEX.Common.Utilities.Activities;
using MIVONEX.Common.Utilities.Exceptions;
using Xunit;

namespace Program.Tests.Common
{
    /// <summary>
    /// Its Serialize result becomes the Configuration that TestActivity.Initialize reads back with
    /// XmlSerializer, so its properties must stay XML-serializable.
    /// </summary>
    public class TestActivityConfig : DtoBase<TestActivityConfig>
    {
        public string Folder { get; set; }

        /// <summary>
        /// Being an int, Retries accepts the variable value "3" but not "three", which the settings
        /// test expects to fail.
        /// </summary>
        public int Retries { get; set; }
    }

    /// <summary>A custom activity as a host hands it in: reads its XML configuration in Initialize.</summary>
    public class TestActivity : ITypedActivityConfiguration<TestActivityConfig>
    {
        public string Name { get; set; }

        public DtoActivityInstanceInfo ActivityInfo { get; set; }

        public TestActivityConfig ActivityConfiguration { get; private set; }

        public void Initialize(Stream configuration)
        {
            ActivityConfiguration = (TestActivityConfig)new XmlSerializer(typeof(TestActivityConfig)).Deserialize(configuration);
        }

        public void Dispose()
        {
        }
    }

    public class ActivityImplementationTests
    {
        /// <summary>
        /// The type name and assembly name, comma-separated, from which the helper loads
        /// TestActivity.
        /// </summary>
        private const string EntryType = "Program.Tests.Common.TestActivity, Program.Tests";

        /// <summary>
        /// The configuration sets Retries to 1 and the variable sets it to the given text, so the
        /// outcome shows which of the two is applied last.
        /// </summary>
        private static DtoActivityInstanceConfiguration Configuration(string retries)
        {
            return new DtoActivityInstanceConfiguration
            {
                ActivityInstance = new DtoActivityInstanceInfo { ActivityInstanceID = 5 },
                Configuration = new TestActivityConfig { Folder = "in", Retries = 1 }.Serialize(),
                VariableValues = new SerializableDictionary<string, string> { { "Retries", retries } },
            };
        }

        [Fact]
        public void ActivityIsLoadedByEntryTypeAndLibrary()
        {
            Assert.IsType<TestActivity>(new ActivityImplementationHelper().LoadActivityImplementation<ISTGActivity>(EntryType));
        }

        [Fact]
        public void ImplementationIsCachedPerActivityInstance()
        {
            var helper = new ActivityImplementationHelper();
            var instance = new DtoActivityInstanceInfo { ActivityInstanceID = 424242 };
            Assert.Same(helper.LoadActivityImplementation<ISTGActivity>(EntryType, instance), helper.LoadActivityImplementation<ISTGActivity>(EntryType, instance));
        }

        [Fact]
        public void UnknownLibraryTypeOrInterfaceFailsInitialization()
        {
            var helper = new ActivityImplementationHelper();
            Assert.Throws<ActivityInitializationException>(() => helper.LoadActivityImplementation<ISTGActivity>("Some.Activity, NoSuchLibrary"));
            // TestActivity does not declare ISTGEventDrivenActivity, and the test expects that
            // interface to be refused even though the type itself loads.
            Assert.Throws<ActivityInitializationException>(() => helper.LoadActivityImplementation<ISTGEventDrivenActivity>(EntryType));
        }

        [Fact]
        public void SettingsApplyConfigurationThenVariableValues()
        {
            var activity = new TestActivity();
            // Traced: ActivityInstanceID 5 and Folder "in" come from the configuration, and
            // Retries goes from 1 to 3 through the variable value.
            activity.InitializeSettings(Configuration("3"));
            Assert.Equal(5, activity.ActivityInfo.ActivityInstanceID);
            Assert.Equal("in", activity.ActivityConfiguration.Folder);
            Assert.Equal(3, activity.ActivityConfiguration.Retries);
            Assert.Throws<ActivityInitializationException>(() => activity.InitializeSettings(Configuration("three")));
        }
    }
}
