/*
 * Carries the inputs for publishing a process to an environment: process and type, user and
 * subscriber, default storage, runtime token and an update-only flag.
 */
namespace MIVONEX.Common.DTO
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    public class DtoPublishInfo
    {
        public int ProcessId { get; set; }

        public Guid ProcessType { get; set; }

        public int EnvironmentId { get; set; }

        public string PublishUser { get; set; }

        public string Subscriber { get; set; }

        public int DefaultStorageID { get; set; }

        public string DefaultStorageName { get; set; }

        public string RuntimeToken { get; set; }

        public bool UpdateOnly { get; set; }
    }
}
