/*
 * Records a published version of a process by major and minor number, with a description and last
 * edit time.
 */
namespace MIVONEX.Common.DTO
{
    using System;

    public class DtoPublishedProcessData : DtoBase<DtoPublishedProcessData>
    {
        public int ID { get; set; }

        public int ProcessID { get; set; }

        public int Major { get; set; }

        public int Minor { get; set; }

        public string Description { get; set; }

        public DateTime LastEditTime { get; set; }

    }
}
