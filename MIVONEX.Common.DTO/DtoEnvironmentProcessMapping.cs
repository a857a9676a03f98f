/*
 * Records one publication of a process to an environment: when, by whom, which version and which
 * default document storage. The process, environment and users are attached.
 */
namespace MIVONEX.Common.DTO
{
    using Metadata;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;

    public class DtoEnvironmentProcessMapping : DtoBase<DtoEnvironmentProcessMapping>
    {
        [Key]
        public int ID { get; set; }

        [ReadOnly(true)]
        public DateTime PublishedAt { get; set; }

        [ReadOnly(true)]
        public string Publisher { get; set; }

        [ReadOnly(true)]
        public string Version { get; set; }

        [ReadOnly(true)]
        public string DefaultDocumentStorage { get; set; }

        [Ignore]
        public DtoProcess PublishedProcess { get; set; }

        [Ignore]
        public DtoEnvironment PublishedEnvironment { get; set; }

        /// <summary>
        /// Users has no initializer, so it stays null until assigned.
        /// </summary>
        [Ignore]
        public IList<DtoUser> Users { get; set; }

        public string ProcessName { get; set; }
    }
}
