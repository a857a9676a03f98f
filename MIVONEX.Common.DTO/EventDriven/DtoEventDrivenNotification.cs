namespace MIVONEX.Common.DTO.EventDriven
{
	using System;
	using System.Diagnostics.CodeAnalysis;

	using Newtonsoft.Json;

	/// <summary>
	///     A notification presents that there is a new event available<br />
	///     Stream and payload can get queried using got ids.<br />
	///     <br />
	///     Note! Serialized fields don't contain any fields with non-serializable type (yes that includes Timespan)
	/// </summary>
	public class DtoEventDrivenNotification
	{
		/// <summary>
		///     Gets or sets notification id within particular workitem and activity instance.<br />
		///     Note! id can not be assumed to be sequential due to cleanup operations
		/// </summary>
		public int ID { get; set; }

		/// <summary>
		///     Gets or sets notification status
		/// </summary>
		public DtoNotificationStatus Status { get; set; }

		/// <summary>
		///     Gets or sets work item id that this notifications is related to
		/// </summary>
		public int WorkItemID { get; set; }

		/// <summary>
		///     Gets or sets activity instance id that this notification is related to
		/// </summary>
		public int ActivityInstanceID { get; set; }

		/// <summary>
		///     Gets or sets the timestamp when notification was created
		/// </summary>
		public DateTime CreationTime { get; set; }

		/// <summary>
		///     Gets or sets timestamp when notification was last modified. This can contain default value
		///     if notification has not been modified after its creation
		/// </summary>
		public DateTime ModifiedAt { get; set; }

		/// <summary>
		///     Gets or sets an important message attached to notification. It it typically filled after the creation.
		///     <br />
		///     This is used by the system and should not be modified by the user.
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		///     Gets or sets the id of the related stream if it exists
		/// </summary>
		public Guid RelatedStream { get; set; }

		/// <summary>
		///     Gets or sets for base 64 representation of time stamp bytes
		/// </summary>
		public string TimeStamp
		{
			get
			{
				// Null bytes map to an empty string rather than null, so a serializer always sees
				// a string value.
				if ( TimeStampBytes == null )
				{
					return string.Empty;
				}

				return Convert.ToBase64String( TimeStampBytes );
			}

			set
			{
				// Null, empty or whitespace input is ignored and leaves TimeStampBytes as it was,
				// so an empty string never clears existing bytes. The round trip null bytes to
				// empty string and back keeps the bytes null.
				if ( !string.IsNullOrWhiteSpace( value ) )
				{
					// Convert.FromBase64String throws FormatException when the text is not valid
					// base 64.
					TimeStampBytes = Convert.FromBase64String( value );
				}
			}
		}

		/// <summary>
		///     Gets or sets time stamp as bytes
		/// </summary>
		[SuppressMessage( "Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays" )]
		[JsonIgnore]
		public byte[] TimeStampBytes { get; set; }
	}
}
