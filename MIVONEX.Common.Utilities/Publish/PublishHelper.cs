/*
 * Builds a fresh progress object listing the six publish steps in a fixed order: validate,
 * prepare, transform, check the runtime database, insert, then link back to the design-time
 * process.
 */
using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Utilities.Publish
{
    public static class PublishHelper
    {
        /// <summary>
        /// Gets the steps required for a successful publish
        /// </summary>
        /// <returns>Publish step dto list</returns>
        public static DtoPublishProgress GetPublishSteps()
        {
            // A new list is made on each call, so one caller updating percentages or error
            // messages does not change what another caller gets.
            DtoPublishProgress progress = new DtoPublishProgress { Steps = new List<DtoPublishStep>() };
            
            // Every step starts at 0 percent with an empty, non-null error message; the number at
            // the start of each Action is part of the display text, not computed.
            progress.Steps.Add(new DtoPublishStep { Action = "1. Validate publish data", Description = "Validates if the provided process and environment data is correct.", Percentage = 0, ErrorMessage = string.Empty });
            progress.Steps.Add(new DtoPublishStep { Action = "2. Prepare publish data", Description = "Collects the design-time process and activity data that will be published in the selected environment", Percentage = 0, ErrorMessage = string.Empty });
            progress.Steps.Add(new DtoPublishStep { Action = "3. Transform design-time data", Description = "Converts the design-time data to the format understandable by the runtime environment.", Percentage = 0, ErrorMessage = string.Empty });
            progress.Steps.Add(new DtoPublishStep { Action = "4. Check runtime database", Description = "Check if the provided runtime database is valid and accessible", Percentage = 0, ErrorMessage = string.Empty });
            progress.Steps.Add(new DtoPublishStep { Action = "5. Insert transformed data into runtime", Description = "Persists the transformed data into the runtime database.", Percentage = 0, ErrorMessage = string.Empty });
            progress.Steps.Add(new DtoPublishStep { Action = "5. Link published data", Description = "Creates a link between published process and process in the design-time database.", Percentage = 0, ErrorMessage = string.Empty });
            return progress;
        }
    }
}
