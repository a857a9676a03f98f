using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO;

namespace MIVONEX.RT.API.Document.Factories
    {
        /// <summary>
        /// Represents an obsolete definition of the <see cref="DocumentFactoryOptions"/> class.
        /// </summary>
        [Obsolete("This class has been renamed. Use the DocumentFactoryOptions now.")]
        public class FactoryOptions : DocumentFactoryOptions
        {
        }

        /// <summary>
        /// Represents a configuration for the <see cref="DocumentApiFactory"/>.
        /// </summary>
        public class DocumentFactoryOptions
        {     
            /// <summary>
            /// Gets or sets a value indicating whether the <see cref="DocumentApiFactory"/> should return services that work locally.
            /// </summary>
            /// <value>
            ///   <c>true</c> if the services are to be local, <c>false</c> if the services are to be network-bound (default).
            /// </value>
            public bool WorkLocally { get; set; }

            /// <summary>
            /// Gets or sets the document types that are meant to feed the local providers. Can be null.
            /// </summary>
            /// <value>
            /// The document types.
            /// </value>
            public IList<DtoDocumentTypeDefinition> DocumentTypes { get; set; }

            /// <summary>
            /// Gets or sets the custom media types that shall feed the local providers. Can be null.
            /// </summary>
            /// <value>
            /// The custom media types.
            /// </value>
            public IList<DtoMediaType> CustomMediaTypes { get; set; }

        }
    }
