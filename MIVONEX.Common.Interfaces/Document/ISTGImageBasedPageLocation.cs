using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This is a media frame level location for one entire page expressed in media dimensions. It is used mainly when 
    /// entire page needs to be located when such media is processed.
    /// </summary>
    public interface ISTGImageBasedPageLocation : ISTGPageLocation, ISTGLocation, IModificationSubject
    {
        /// <summary>
        /// Gets or sets the media source frame index where this location is present.
        /// </summary>
        int MediaFrameIndex { get; set; }

        /// <summary>
        /// Gets or sets x resolution of this location.
        /// </summary>
        double? XRes { get; set; }

        /// <summary>
        /// Gets or sets y resolution of this location.
        /// </summary>
        double? YRes { get; set; }

        /// <summary>
        /// Gets or sets width.
        /// 
        /// When rotation occurs this value stays as read from the source media.
        /// </summary>
        int? Width { get; set; }

        /// <summary>
        /// Gets or sets height.
        /// 
        /// When rotation occurs this value stays as read from the source media.
        /// </summary>
        int? Height { get; set; }
    }
}
