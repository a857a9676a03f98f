/*
 * Checks the configuration service made from a ClientFactory bound to the shared StandInServer
 * fixture, comparing what it reports against data the fixture serves: processes, activity
 * instances and their settings, activity types, packages, variable versions and licences. xUnit
 * makes a new instance of the class for each test, so each test gets a new factory and service,
 * while every test in the collection shares one server. The caching test expects lookups to be
 * shared by the services of one factory, and it expects that disposing one of those services drops
 * the shared entries.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Utilities.Exceptions;
using MIVONEX.RT.API;
using MIVONEX.RT.API.Interfaces;
using Program.Tests.Support;
using Xunit;

namespace Program.Tests.RtApi
{
    /// <summary>
    /// Joining the fixture collection shares the StandInServer instance with the other classes in
    /// it, and xUnit does not run tests of one collection in parallel.
    /// </summary>
    [Collection(StandInServerCollection.Name)]
    public class ConfigurationTests
    {
        private readonly ClientFactory _factory;
        private readonly ISTGConfiguration _config;

        public ConfigurationTests(StandInServer server)
        {
            _factory = server.CreateFactory();
            _config = _factory.CreateConfigurationService();
        }

        /// <summary>
        /// Sorts the IDs in ascending order so that exact array comparisons do not depend on the
        /// order the service returns; processes 2 and 1 give {1, 2}.
        /// </summary>
        private static int[] Ids(System.Collections.Generic.IEnumerable<DtoProcessInfo> processes) => processes.Select(p => p.ProcessID).OrderBy(i => i).ToArray();

        [Fact]
        public void ReadsProcessesInstancesAndTypes()
        {
            var all = _config.LoadAllProcesses();
            Assert.Contains(1, Ids(all));
            Assert.Contains(2, Ids(_config.LoadProcesses()));
            // Process 1 is in the full list but not in this one, and the newest-info check below
            // names 2 as its newest process.
            Assert.DoesNotContain(1, Ids(_config.LoadProcesses()));
            Assert.Equal(new[] { 2 }, Ids(_config.LoadAvailableProcesses(1)));
            Assert.Equal(new[] { 1, 2 }, Ids(_config.LoadAllAvailableProcesses(1)));
            Assert.Equal(2, _config.LoadNewestProcessInfo(all.First(p => p.ProcessID == 1)).ProcessID);
            // A DTO with only ProcessID set is expected to throw ArgumentException, whereas the
            // loaded info for the same ID succeeds.
            Assert.Throws<ArgumentException>(() => _config.LoadNewestProcessInfo(new DtoProcessInfo { ProcessID = 1 }));

            Assert.Equal(new[] { 21, 22, 23, 24 }, _config.LoadActivityInstancesForProcess(all.First(p => p.ProcessID == 2)).Select(i => i.ActivityInstanceID));
            var validate = _config.LoadActivityInstanceInfo(22);
            Assert.Equal("Validate", validate.ActivityInstanceName);
            // The variable values come back as strings, and the configuration is raw bytes that
            // are read here as UTF-8 text.
            var configuration = _config.LoadActivityInstanceConfiguration(validate);
            Assert.Equal("1000", configuration.VariableValues["ReviewLimit"]);
            Assert.Contains("<Strict>true</Strict>", Encoding.UTF8.GetString(configuration.Configuration));
            // Instance 22 routes to 23 by default and has exactly one conditional route, which
            // goes to 24.
            var route = _config.LoadActivityInstanceProcessSettings(validate);
            Assert.Equal(23, route.DefaultDestinationActivityID);
            Assert.Equal(24, route.ConditionalRoutes.Single().DestinationActivityID);

            Assert.Equal(2, _config.FindRegisteredActivities("Validate", "1.0.0").Single().ActivityTypeID);
            Assert.Equal("SkillResponder", _config.LoadActivityType(4).ActivityName);
            Assert.True(_config.HasActivityTypeInstances(3));
            Assert.Equal("Invoice", _config.LoadDocumentTypesForProcess(1).Single().Name);
        }

        [Fact]
        public void CachesInstanceLookupsUntilDisposed()
        {
            var info = _config.LoadActivityInstanceInfo(12);
            // Assert.Same checks reference identity, so the second lookup must return the cached
            // object itself and not an equal copy.
            Assert.Same(info, _config.LoadActivityInstanceInfo(12));
            Assert.Same(_config.LoadActivityInstanceProcessSettings(12), _factory.CreateConfigurationService().LoadActivityInstanceProcessSettings(12));

            ((IDisposable)_config).Dispose();
            // The service was disposed on the line above, so a new service from the same factory
            // must build a new object. The name is still equal, so only the cache entry changed
            // and not the data.
            var fresh = _factory.CreateConfigurationService().LoadActivityInstanceInfo(12);
            Assert.NotSame(info, fresh);
            Assert.Equal(info.ActivityInstanceName, fresh.ActivityInstanceName);
        }

        [Fact]
        public void LoadsPackagesAndVariableVersionsAndIsRefusedLicences()
        {
            // The package stream is read as a zip archive, and the one for activity 2 holds
            // exactly one entry.
            using (var zip = new ZipArchive(_config.LoadPackageForActivity(2)))
            {
                Assert.Equal("Validate.json", zip.Entries.Single().FullName);
            }
            using (var zip = new ZipArchive(_config.LoadPackageForActivityAsync(1).Result))
            {
                Assert.Contains("SkillInitializer", new StreamReader(zip.Entries.Single().Open()).ReadToEnd());
            }
            // Activity 3 has no package, and the call returns null for it instead of throwing.
            Assert.Null(_config.LoadPackageForActivity(3));
            // Instance 22 has a variables version newer than 1 but none newer than 2.
            Assert.True(_config.IsNewerVariablesVersionAvailable(22, 1));
            Assert.False(_config.IsNewerVariablesVersionAvailable(22, 2));

            // Wait wraps a task failure in AggregateException, so the licence exception is checked
            // as its inner exception. Both licence calls are expected to be refused.
            Assert.IsType<MIVONEXLicenseException>(Assert.ThrowsAny<AggregateException>(() => _config.GetActivityLicenseAsync(Guid.NewGuid()).Wait()).InnerException);
            Assert.IsType<MIVONEXLicenseException>(Assert.ThrowsAny<AggregateException>(() => _config.GetCurrentLicenseAsync().Wait()).InnerException);
        }
    }
}
