using System;
using System.IO.Compression;
using System.Linq;
using System.Text;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Utilities.Package
{
    /// <summary>
    /// Helper methods regarding Activity Packages and zip files
    /// </summary>
    public static class PackageUtils
    {
        /// <summary>
        /// Calculates a hash identifying the content of an activity package.
        /// </summary>
        /// <param name="metaData">The package meta data for which to create a hash.</param>
        /// <param name="appender">Data to be appended to the string representing the package.</param>
        /// <returns>The SHA1 hash of the package's activities.</returns>
        public static string CalculatePackageHash(DtoActivityPackageMetaData metaData, string appender = "")
        {
            if (metaData == null)
            {
                throw new ArgumentNullException("metaData");
            }

            // The type Guid is part of the hashed text, so an empty one is rejected rather than
            // hashed.
            if (metaData.Activities.Any(x => x.ActivityTypeGuid == Guid.Empty))
            {
                throw new ArgumentException("Activity package hashes cannot be calculated if an activity does not have a Guid.", "metaData");
            }

            var combinedString = new StringBuilder();
            foreach (var packageActivity in metaData.Activities)
            {
                // Fields are joined with no separator, and the appender is added once per
                // activity, not once per package. Activity order changes the hash.
                combinedString.AppendFormat("{0}{1}{2}{3}", packageActivity.FileName, packageActivity.ActivityTypeGuid, packageActivity.Version, appender);
            }

            // The hash is taken over the UTF-8 bytes of the combined text.
            using (var stream = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(combinedString.ToString())))
            {
                return HashHelper.GetSHA1Hash(stream);
            
            }
        }
    }
}
