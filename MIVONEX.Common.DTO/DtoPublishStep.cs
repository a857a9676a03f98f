/*
 * Describes one publishing step: action, percentage, progress and completion flags, description
 * and error message.
 */
namespace MIVONEX.Common.DTO
{
    public class DtoPublishStep
    {
        public string Action { get; set; }

        public int Percentage { get; set; }

        public bool IsInProgress { get; set; }

        public bool IsCompleted { get; set; }

        public string Description { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// A null, empty or whitespace message counts as no error.
        /// </summary>
        public bool HasError => !string.IsNullOrWhiteSpace(ErrorMessage);
    }
}
