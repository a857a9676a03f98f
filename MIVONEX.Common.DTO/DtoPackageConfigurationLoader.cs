/*
 * Pairs an activity instance ID with a delegate that supplies a configuration stream, so nothing
 * is read until LoaderFunction is called.
 */
using System;
using System.IO;
using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    public class DtoPackageConfigurationLoader
    {
        public DtoPackageConfigurationLoader(int instanceID, Func<Stream> loaderFunction)
        {
            ID = instanceID;
            LoaderFunction = loaderFunction;
        }

        public int ID { get; set; }

        public Func<Stream> LoaderFunction { get; set; }
    }
}
