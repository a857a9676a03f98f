/*
 * Maps a package type to the naming conventions of activity packages: a package suffix, a file
 * name suffix, a base folder inside the archive and the metadata file name. Instances are built
 * only through For, and GetActivityFolderPath joins the base folder and an activity name into an
 * archive folder path.
 */
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Utilities.Activities
{
    class ActivityPackageConventions
    {
        public string MetaDataFilename { get; private set; }
        public DtoPackageType PackageType { get; private set; }
        public string BaseFolder { get; private set; }
        public string FilenameSuffix { get; private set; }
        public string PackageSuffix { get; private set; }
        public const string DefaultMetaDataFilename = "MetaData.json";


        private ActivityPackageConventions()
        {

        }

        public static ActivityPackageConventions For(DtoPackageType packageType)
        {
            string packageSuffix = "package";
            string filenameSuffix = "";
            string baseName = "_Base";

            // Config packages use 'configuration', '_cfg' and '_Config', and help packages use
            // 'documentation', '_docu' and '_Help'. Every other type keeps 'package', no suffix
            // and '_Base'.
            if (packageType == DtoPackageType.activityConfig)
            {
                packageSuffix = "configuration";
                filenameSuffix = "_cfg";
                baseName = "_Config";
            }
            else if (packageType == DtoPackageType.activityHelp)
            {
                packageSuffix = "documentation";
                filenameSuffix = "_docu";
                baseName = "_Help";
            }

            ActivityPackageConventions conventions = new ActivityPackageConventions();
            conventions.PackageSuffix = packageSuffix;
            conventions.FilenameSuffix = filenameSuffix;
            conventions.BaseFolder = baseName;
            conventions.PackageType = packageType;
            conventions.MetaDataFilename = DefaultMetaDataFilename;

            return conventions;
        }

        public string GetActivityFolderPath(string activityName)
        {
            // Uses forward slashes with a trailing one, for example '_Config/MyAct/', so the
            // result serves both as a zip folder entry and as a prefix for file entries.
            return BaseFolder + "/" + activityName + "/";
        }


     
    }
}
