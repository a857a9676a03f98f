namespace MIVONEX.Common.DTO.Licensing
{
	using System;

	using Newtonsoft.Json;

	/// <summary>
	/// Container to hold licensing grace
	/// </summary>
	public class DtoGraceVolume : IEquatable<DtoGraceVolume>
	{
		/// <summary>
		/// Builds quick grace period container that has 
		/// the given grace counters in period 3
		/// </summary>
		/// <param name="grace">
		/// Counter to be put into grace period 3
		/// </param>
		/// <returns>
		/// Simple license grace container
		/// </returns>
		public static DtoGraceVolume Quick( int grace )
		{
			// Period1 and Period2 stay null, and all four counters of Period3 get the same value.
			// For example, Quick(5) gives p3 = W:5, D:5, P:5, M:5.
			return new DtoGraceVolume
			{
				Period3 = new DtoVolumeData( grace, grace, grace, grace )
			};
		}

		/// <summary>
		/// Builds quick grace period container
		/// </summary>
		/// <param name="grace1">
		/// Total volume to be placed to period 1
		/// </param>
		/// <param name="grace2">
		/// Total volume to be placed to period 2
		/// </param>
		/// <param name="grace3">
		/// Total volume to be placed to period 3
		/// </param>
		/// <returns>
		/// Simple license grace container
		/// </returns>
		public static DtoGraceVolume Quick( int grace1, int grace2, int grace3 )
		{
			// Each period repeats its single value across all four counters. For example, Quick(1,
			// 2, 3) gives p2 = W:2, D:2, P:2, M:2.
			return new DtoGraceVolume
			{
				Period1 = new DtoVolumeData( grace1, grace1, grace1, grace1 ),
				Period2 = new DtoVolumeData( grace2, grace2, grace2, grace2 ),
				Period3 = new DtoVolumeData( grace3, grace3, grace3, grace3 )
			};
		}

		/// <summary>
		/// Gets or sets grace period 1
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "p1" )]
		public DtoVolumeData Period1 { get; set; }

		/// <summary>
		/// Gets or sets grace period 2
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "p2" )]
		public DtoVolumeData Period2 { get; set; }

		/// <summary>
		/// Gets or sets grace period 3
		/// </summary>
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "p3" )]
		public DtoVolumeData Period3 { get; set; }

		#region IEquitablte

		/// <summary>
		/// <see cref="IEquatable{T}"/>
		/// </summary>
		/// <returns>
		/// True if the objects are equal
		/// </returns>
		public bool Equals( DtoGraceVolume other )
		{
			if ( other == null )
			{
				return false;
			}

			// The static object.Equals treats two null periods as equal and otherwise uses the
			// value comparison in DtoVolumeData.
			return Equals( Period1, other.Period1 ) && Equals( Period2, other.Period2 ) && Equals( Period3, other.Period3 );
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

			return Equals( (DtoGraceVolume)obj );
		}

		/// <summary>
		///  <see cref="object.GetHashCode"/>
		/// </summary>
		/// <returns>
		/// Hash value of the object
		/// </returns>
		public override int GetHashCode()
		{
			// Unchecked lets the multiplication overflow wrap instead of throwing. The hash
			// combines the same three periods as Equals, with null counted as 0, so equal objects
			// hash equal.
			unchecked
			{
				var hashCode = Period1 != null ? Period1.GetHashCode() : 0;
				hashCode = ( hashCode * 397 ) ^ ( Period2 != null ? Period2.GetHashCode() : 0 );
				hashCode = ( hashCode * 397 ) ^ ( Period3 != null ? Period3.GetHashCode() : 0 );
				return hashCode;
			}
		}

		#endregion
	}
}
