namespace MIVONEX.Common.DTO.EventDriven
{
	using System;
	using System.IO;

	/// <summary>
	/// Dto object data stream metadata and a data stream.
	/// </summary>
	public class DtoEventDrivenStreamPayload : DtoEventDrivenStream
	{
		/// <summary>
		/// Constructor with parameters
		/// </summary>
		/// <param name="data">
		/// Stream data
		/// </param>
		/// <param name="workItem">
		/// Work item information
		/// </param>
		/// <param name="message">
		/// User defined message
		/// </param>
		public DtoEventDrivenStreamPayload( Stream data, DtoWorkItemData workItem, string message )
		{
			// A null message is accepted. Data is checked last, but a throw discards the instance,
			// so the partly set fields never escape.
			if ( workItem == null )
			{
				throw new ArgumentNullException( nameof( workItem ) );
			}

			this.WorkItemIdentifier = workItem.WorkItemGuid;
			this.Message = message;

			this.Data = data ?? throw new ArgumentNullException( nameof( data ) );
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets message for payloads recipient.
		/// </summary>		
		public string Message { get; set; }
		#endregion
	}
}
