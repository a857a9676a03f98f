using Xunit;

namespace Program.Tests.Support
{
    /// <summary>
    /// Tests that talk to the stand-in server share one server and run one after the other
    /// (the RT API's default factory is process-wide).
    /// </summary>
    [CollectionDefinition(Name)]
    public class StandInServerCollection : ICollectionFixture<StandInServer>
    {
        /// <summary>
        /// The name must match the Collection attribute exactly, or a test class gets no shared
        /// server and runs in parallel.
        /// </summary>
        public const string Name = "stand-in server";
    }
}
