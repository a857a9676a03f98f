/*
 * Reports publishing progress as a list of steps and summarises their states.
 */
namespace MIVONEX.Common.DTO
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    public class DtoPublishProgress
    {
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Serialization requirement")]
        public List<DtoPublishStep> Steps { get; set; }

        /// <summary>
        /// An empty list counts as completed and error-free, while a null Steps makes Any throw
        /// ArgumentNullException.
        /// </summary>
        public bool IsCompleted => !Steps.Any(x => !x.IsCompleted);

        public bool HasErrors => Steps.Any(x => x.HasError);

        public bool IsCancelled { get; set; }
    }
}
