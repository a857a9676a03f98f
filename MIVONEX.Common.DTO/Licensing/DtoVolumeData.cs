namespace MIVONEX.Common.DTO.Licensing
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using Document;

	using Newtonsoft.Json;

	/// <summary>
	/// Container for containing used volumes of work/documents/pages/media
	/// </summary>
	public class DtoVolumeData : IEquatable<DtoVolumeData>
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="workItemVolume">
		/// Work item volume
		/// </param>
		/// <param name="documentVolume">
		/// Document volume
		/// </param>
		/// <param name="pageVolume">
		/// Page volume
		/// </param>
		/// <param name="mediaVolume">
		/// Media volume
		/// </param>
		public DtoVolumeData( int workItemVolume, int documentVolume, int pageVolume, int mediaVolume )
		{
			// The argument order is work item, document, page, media. Build, Quick and
			// FromStoreResult all rely on this order, which differs from the order the properties
			// are declared in.
			this.WorkItemVolume = workItemVolume;
			this.DocumentVolume = documentVolume;
			this.PageVolume = pageVolume;
			this.MediaVolume = mediaVolume;
		}

		/// <summary>
		/// Basic toString for debug purpose
		/// </summary>
		/// <returns>
		/// String representation of this object
		/// </returns>
		public override string ToString()
		{
			// For example, new DtoVolumeData(1, 2, 3, 4) prints "W:1, D:2, P:3, M:4".
			return string.Format( "W:{0}, D:{1}, P:{2}, M:{3}",
				WorkItemVolume,
				DocumentVolume,
				PageVolume,
				MediaVolume );
		}

		/// <summary>
		/// Gets document volume
		/// </summary>
		[JsonProperty( PropertyName = "d" )]
		public int DocumentVolume { get; }

		/// <summary>
		/// Gets pages volume
		/// </summary>
		[JsonProperty( PropertyName = "p" )]
		public int PageVolume { get; }

		/// <summary>
		/// Gets media volume
		/// </summary>
		[JsonProperty( PropertyName = "m" )]
		public int MediaVolume { get; }

		/// <summary>
		/// Gets work item volume
		/// </summary>
		[JsonProperty( PropertyName = "w" )]
		public int WorkItemVolume { get; }

		/// <summary>
		/// Simple method to check if any of the number are larger
		/// zero. Used to check result of difference method may result
		/// negative usages
		/// </summary>
		/// <returns>
		/// true if any of the counter are larger than zero
		/// </returns>
		public bool HasCounterLargerThanZero()
		{
			// One positive counter is enough even if others are negative. For example, a Subtract
			// result of W:-2, D:3, P:0, M:0 returns true. All zero or all negative returns false.
			return this.WorkItemVolume > 0 ||
				this.DocumentVolume > 0 ||
				this.PageVolume > 0 ||
				this.MediaVolume > 0;
		}

		/// <summary>
		/// Generates counter from input argument
		/// </summary>
		/// <param name="storeResult">
		/// Store result to be used as source for counters
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Thrown idf store result is null
		/// </exception>
		/// <returns>
		/// Instance that matches input data
		/// </returns>
		public static DtoVolumeData FromStoreResult( StoreResult storeResult )
		{
			if ( storeResult == null )
			{
				throw new ArgumentNullException( nameof( storeResult ) );
			}

			// Work item and page counters are always zero from here. A failed store reports all
			// zeros whatever its insert counts say.
			if ( storeResult.Success )
			{
				// 'Documents' is used because the upload filters out 
				// the media files from the DocumentsInserted count.
				return new DtoVolumeData( 0, storeResult.DocumentsInserted, 0, storeResult.MediaInserted );
			}

			// Report zero when unsuccessful
			return new DtoVolumeData( 0, 0, 0, 0 );
		}

		/// <summary>
		/// Adds/updates internal document count
		/// </summary>
		/// <param name="count">
		/// Count of documents to be added
		/// </param>
		/// <returns>
		/// New builder instance
		/// </returns>
		public static DtoCounterDataBuilder Documents( int count )
		{
			// Each static entry point starts a fresh builder in which unset counters stay zero.
			// For example, Documents(3).Build() gives W:0, D:3, P:0, M:0.
			return new DtoCounterDataBuilder
			{
				DocumentCount = count
			};
		}

		/// <summary>
		/// Adds/updates internal page count
		/// </summary>
		/// <param name="count">
		/// Count of pages to be added
		/// </param>
		/// <returns>
		/// New builder instance
		/// </returns>
		public static DtoCounterDataBuilder Pages( int count )
		{
			return new DtoCounterDataBuilder
			{
				PageCount = count
			};
		}

		/// <summary>
		/// Adds/updates internal media count
		/// </summary>
		/// <param name="count">
		/// Count of media to be added
		/// </param>
		/// <returns>
		/// New builder instance
		/// </returns>
		public static DtoCounterDataBuilder Media( int count )
		{
			return new DtoCounterDataBuilder
			{
				MediaCount = count
			};
		}

		/// <summary>
		/// Adds/updates internal work item count
		/// </summary>
		/// <param name="count">
		/// Count of work items to be added
		/// </param>
		/// <returns>
		/// New builder instance
		/// </returns>
		public static DtoCounterDataBuilder WorkItems( int count )
		{
			return new DtoCounterDataBuilder
			{
				WorkItemCount = count
			};
		}

		/// <summary>
		/// Gets empty counter used to indicator empty license with zero volumes.
		/// </summary>
		public static DtoVolumeData Empty
		{
			get
			{
				// A new instance is returned on every call, so comparisons with Empty must use
				// Equals and not reference equality.
				return new DtoVolumeData( 0, 0, 0, 0 );
			}
		}

		/// <summary>
		/// Calculates difference between two instances. Negative results are
		/// kept as they are. The method is used for determining
		/// license usage grace.
		/// </summary>
		/// <param name="minuend">
		/// Minuend instance
		/// </param>
		/// <param name="subtrahend">
		/// Subtrahend instance
		/// </param>
		/// <returns>
		/// Difference counter instance
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown if either input is null
		/// </exception>
		public static DtoVolumeData Subtract( DtoVolumeData minuend,
			DtoVolumeData subtrahend )
		{
			// Differences are not clamped at zero and int arithmetic is not guarded. For example,
			// W:5 minus W:8 gives W:-3. HasCounterLargerThanZero is the check meant for such
			// results.
			if ( minuend == null )
			{
				throw new ArgumentNullException( nameof( minuend ) );
			}

			if ( subtrahend == null )
			{
				throw new ArgumentNullException( nameof( subtrahend ) );
			}
			// Simple difference calculatoin without minus zero protection
			return WorkItems( minuend.WorkItemVolume - subtrahend.WorkItemVolume )
				.Documents( minuend.DocumentVolume - subtrahend.DocumentVolume )
				.Pages( minuend.PageVolume - subtrahend.PageVolume )
				.Media( minuend.MediaVolume - subtrahend.MediaVolume )
				.Build();
		}

		/// <summary>
		/// Simple method to sum the content pf two license counters properly.
		/// </summary>
		/// <param name="counter1">
		/// First counter to be added
		/// </param>
		/// <param name="counter2">
		/// Second counter to be added
		/// </param>
		/// <returns>
		/// Summed counter instance
		/// </returns>
		/// <exception cref="ArgumentNullException">
		///  Thrown if either input is null
		/// </exception>
		public static DtoVolumeData Add( DtoVolumeData counter1, DtoVolumeData counter2 )
		{
			// The sums are not guarded against int overflow. In an unchecked context, int.MaxValue
			// plus 1 wraps to a negative count.
			if ( counter1 == null )
			{
				throw new ArgumentNullException( nameof( counter1 ) );
			}

			if ( counter2 == null )
			{
				throw new ArgumentNullException( nameof( counter2 ) );
			}

			// Simple sum calculation
			return WorkItems( counter1.WorkItemVolume + counter2.WorkItemVolume )
				.Documents( counter1.DocumentVolume + counter2.DocumentVolume )
				.Pages( counter1.PageVolume + counter2.PageVolume )
				.Media( counter1.MediaVolume + counter2.MediaVolume )
				.Build();
		}

		#region Builder Class

		/// <summary>
		/// Builder class for <see cref="DtoVolumeData"/>
		/// </summary>
		[SuppressMessage( "Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This is an internal build object" )]
		public class DtoCounterDataBuilder
		{
			/// <summary>
			/// Constructor, only usable inside this assembly
			/// </summary>
			internal DtoCounterDataBuilder()
			{
			}

			/// <summary>
			/// Gets or sets document count
			/// </summary>
			internal int DocumentCount { get; set; }

			/// <summary>
			/// Gets or sets page count
			/// </summary>
			internal int PageCount { get; set; }

			/// <summary>
			/// Gets or sets media count
			/// </summary>
			internal int MediaCount { get; set; }

			/// <summary>
			/// Gets or sets work item count
			/// </summary>
			internal int WorkItemCount { get; set; }

			/// <summary>
			/// Adds/updates internal document count
			/// </summary>
			/// <param name="count">
			/// Count of documents to be added
			/// </param>
			/// <returns>
			/// Self instance to confirm a builder pattern
			/// </returns>
			public DtoCounterDataBuilder Documents( int count )
			{
				// This setter and its siblings overwrite rather than accumulate. For example,
				// Documents(2).Documents(3) ends with 3.
				this.DocumentCount = count;
				return this;
			}

			/// <summary>
			/// Adds/updates internal page count
			/// </summary>
			/// <param name="count">
			/// Count of pages to be added
			/// </param>
			/// <returns>
			/// Self instance to confirm a builder pattern
			/// </returns>
			public DtoCounterDataBuilder Pages( int count )
			{
				this.PageCount = count;
				return this;
			}
			
			/// <summary>
			/// Adds/updates internal media count
			/// </summary>
			/// <param name="count">
			/// Count of media to be added
			/// </param>
			/// <returns>
			/// Self instance to confirm a builder pattern
			/// </returns>
			public DtoCounterDataBuilder Media( int count )
			{
				this.MediaCount = count;
				return this;
			}

			/// <summary>
			/// Adds/updates internal work item count
			/// </summary>
			/// <param name="count">
			/// Count of work items to be added
			/// </param>
			/// <returns>
			/// Self instance to confirm a builder pattern
			/// </returns>
			public DtoCounterDataBuilder WorkItems( int count )
			{
				this.WorkItemCount = count;
				return this;
			}

			/// <summary>
			/// Finalizes this build object, will construct actual instance of
			/// <see cref="DtoVolumeData"/> with internal data
			/// </summary>
			/// <returns>
			/// Counter instance from the given data
			/// </returns>
			public DtoVolumeData Build()
			{
				// The builder can be reused, and each call returns a new, independent instance
				// with the current counts.
				return new DtoVolumeData( this.WorkItemCount, this.DocumentCount, this.PageCount, this.MediaCount );
			}
		}
		#endregion

		#region IEquitablte

		/// <summary>
		/// <see cref="IEquatable{T}"/>
		/// </summary>
		/// <returns>
		/// True if the objects are equal
		/// </returns>
		public bool Equals( DtoVolumeData other )
		{
			if ( other == null )
			{
				return false;
			}

			if ( ReferenceEquals( this, other ) )
			{
				return true;
			}

			// All four counters take part in the comparison. GetHashCode uses the same four
			// fields, which keeps equal values on equal hashes.
			return DocumentVolume == other.DocumentVolume && PageVolume == other.PageVolume && MediaVolume == other.MediaVolume && WorkItemVolume == other.WorkItemVolume;
		}

		/// <summary>
		/// Default <see cref="object.Equals(object, object)"/>
		/// </summary>
		/// <returns>
		/// True if the objects are equal
		/// </returns>
		public override bool Equals( object obj )
		{
			if ( obj == null )
			{
				return false;
			}

			if ( ReferenceEquals( this, obj ) )
			{
				return true;
			}

			// An exact type match is required, so a derived instance never equals a base instance.
			if ( obj.GetType() != GetType() )
			{
				return false;
			}

			return Equals( (DtoVolumeData)obj );
		}

		/// <summary>
		///  <see cref="object.GetHashCode"/>
		/// </summary>
		/// <returns>
		/// Hash value of the object
		/// </returns>
		public override int GetHashCode()
		{
			unchecked
			{
				// Empty hashes to 0. A value with only D:1 hashes to 397^3 = 62,570,773, because
				// the document count is multiplied three times.
				var hashCode = DocumentVolume;
				hashCode = ( hashCode * 397 ) ^ PageVolume;
				hashCode = ( hashCode * 397 ) ^ MediaVolume;
				hashCode = ( hashCode * 397 ) ^ WorkItemVolume;
				return hashCode;
			}
		}

		#endregion
	}
}
