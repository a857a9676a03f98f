using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// The size information information is just to map what is contained in the file.  Not all of it will always
    /// be loaded into memory due to licensing restrictions
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors", Justification = "The class is sealed, no one can use a protected ctor.")]
    public sealed class PageLicenses : Dictionary<Guid, int>, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PageLicenses" /> class.
        /// </summary>
        public PageLicenses()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageLicenses" /> class.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="ctxt">The streaming context.</param>
        public PageLicenses(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageLicenses"/> class.
        /// </summary>
        /// <param name="pageLicenses">The page licenses.</param>
        public PageLicenses(IDictionary<Guid, int> pageLicenses) 
            : base(pageLicenses)
        {
        }
    }
}
