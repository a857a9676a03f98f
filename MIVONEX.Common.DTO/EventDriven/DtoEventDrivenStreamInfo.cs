namespace MIVONEX.Common.DTO.EventDriven
{
	using System;

	/// <summary>
	/// Dto object for storing stream metadata
	/// </summary>
	public class DtoEventDrivenStreamInfo
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public DtoEventDrivenStreamInfo()
		{
			// A new stream gets a random ID. ID is get-only, so it cannot change after
			// construction.
			this.ID = Guid.NewGuid();
		}

		/// <summary>
		/// Constructor with paramters
		/// </summary>
		/// <param name="id">
		/// stream identifier
		/// </param>
		[Newtonsoft.Json.JsonConstructor]
		public DtoEventDrivenStreamInfo( Guid id )
		{
			// Json.NET deserializes through this constructor, so the stored ID is kept instead of
			// a new one being generated.
			this.ID = id;
		}

		#region Public Properties

		/// <summary>
		/// Gets stream identifier
		/// </summary>
		public Guid ID { get; }

		/// <summary>
		/// Gets or sets work item identifier related to this stream.
		/// </summary>
		public Guid WorkItemIdentifier { get; set; }

		/// <summary>
		/// Gets or sets creation time-stamp.
		/// </summary>
		public DateTime CreationTime { get; set; }

		#endregion Public Properties
	}
}
