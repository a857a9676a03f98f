/*
 * Extends a process with what is needed to move it between systems: diagram data, document and
 * media types, a thumbnail file and activity package mappings. CreateFromDtoProcess copies the
 * base fields of a DtoProcess into a new export, and CreateDtoProcess copies them back out,
 * dropping the export-only data. Both methods copy the same seventeen properties. OwnerClientID,
 * IsLocked, LockedBy and IsLockedByMe are left at their defaults in either direction.
 */
namespace MIVONEX.Common.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public class DtoProcessExport : DtoProcess
    {
        /// <summary>
        /// A null argument throws ArgumentNullException. In the result the export-specific
        /// properties stay null, and PlatformVersion keeps its initial value.
        /// </summary>
        public static DtoProcessExport CreateFromDtoProcess(DtoProcess dtoProcess)
        {
            if (dtoProcess == null)
            {
                throw new ArgumentNullException("dtoProcess");
            }

            return new DtoProcessExport
            {
                Description = dtoProcess.Description,
                ProcessName = dtoProcess.ProcessName,
                ProcessID = dtoProcess.ProcessID,
                ParentProcessID = dtoProcess.ParentProcessID,
                ProcessThumbnail = dtoProcess.ProcessThumbnail,
                ProcessType = dtoProcess.ProcessType,
                Priority = dtoProcess.Priority,
                ProcessTime = dtoProcess.ProcessTime,
                WarnPeriod = dtoProcess.WarnPeriod,
                LastEditTime = dtoProcess.LastEditTime,
                ActivitiesCount = dtoProcess.ActivitiesCount,
                OwnerProjectID = dtoProcess.OwnerProjectID,
                OwnerProjectName = dtoProcess.OwnerProjectName,
                OwnerClientName = dtoProcess.OwnerClientName,
                ProcessVersionMajor = dtoProcess.ProcessVersionMajor,
                ProcessVersionMinor = dtoProcess.ProcessVersionMinor,
                DefaultDocumentStorage = dtoProcess.DefaultDocumentStorage
            };
        }

        /// <summary>
        /// Returns a plain DtoProcess. For example, an export whose IsLocked is true produces a
        /// process whose IsLocked is false, because that property is not copied.
        /// </summary>
        public DtoProcess CreateDtoProcess()
        {
            return new DtoProcess
            {
                Description = Description,
                ProcessName = ProcessName,
                ProcessID = ProcessID,
                ParentProcessID = ParentProcessID,
                ProcessThumbnail = ProcessThumbnail,
                ProcessType = ProcessType,
                Priority = Priority,
                ProcessTime = ProcessTime,
                WarnPeriod = WarnPeriod,
                LastEditTime = LastEditTime,
                ActivitiesCount = ActivitiesCount,
                OwnerProjectID = OwnerProjectID,
                OwnerProjectName = OwnerProjectName,
                OwnerClientName = OwnerClientName,
                ProcessVersionMajor = ProcessVersionMajor,
                ProcessVersionMinor = ProcessVersionMinor,
                DefaultDocumentStorage = DefaultDocumentStorage
            };
        }

        public DtoDiagramData ProcessDiagramData { get; set; }

        public IList<DtoDocumentTypeDefinition> DocumentTypes { get; set; }

        public IList<DtoMediaTypeDefinition> MediaTypes { get; set; }

        public DtoStoredFile Thumbnail { get; set; }

        public IList<DtoActivityTypeToPackageIdMapping> ActivityTypeToPackageIdMappings { get; set; }

        /// <summary>
        /// New instances start with the shown literal unless it is assigned.
        /// </summary>
        public string PlatformVersion { get; set; } = "1.4";
    }
}
