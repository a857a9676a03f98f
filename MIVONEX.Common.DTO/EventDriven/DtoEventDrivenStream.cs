namespace MIVONEX.Common.DTO.EventDriven
{
	using System.IO;

	/// <summary>
	/// Dto object for storing data stream and related metadata.
	/// </summary>
	public class DtoEventDrivenStream : DtoEventDrivenStreamInfo
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public DtoEventDrivenStream()
		{
		}

		/// <summary>
		/// Constructor with parameter
		/// </summary>
		/// <param name="id">
		/// Stream identifier
		/// </param>
		public DtoEventDrivenStream( System.Guid id )
			: base( id )
		{
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets a data payload for stream.
		/// </summary>
		public Stream Data { get; set; }

		#endregion
	}
}
