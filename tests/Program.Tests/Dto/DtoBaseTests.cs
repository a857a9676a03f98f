/*
 * Checks that DtoBase builds per-property metadata from attributes. SampleDto carries each kind of
 * attribute the metadata reads. The test asserts which properties appear, plus their display
 * names, order, required and read-only flags, validation entries and input-type value lists.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Metadata;
using Xunit;

namespace Program.Tests.Dto
{
    /// <summary>A DTO described by the attributes the platform reads.</summary>
    public class SampleDto : DtoBase<SampleDto>
    {
        public int Plain { get; set; }

        /// <summary>
        /// The [Key] property is left out of the metadata, as the expected key list shows.
        /// </summary>
        [Key]
        public int Id { get; set; }

        [Required, MaxLength(10, ErrorMessage = "too long"), DisplayName("Title text")]
        public string Title { get; set; }

        [ReadOnly(true), Display(Name = "Shown", Order = 2)]
        public string Code { get; set; }

        [InputType(InputType.radio, "a;b")]
        public string Choice { get; set; }
    }

    public class DtoBaseTests
    {
        [Fact]
        public void MetadataDescribesPropertiesFromTheirAttributes()
        {
            var metadata = new SampleDto().Metadata.ToDictionary(m => m.PropertyName);
            // Keys come in declaration order, without Id.
            Assert.Equal(new[] { "Plain", "Title", "Code", "Choice" }, metadata.Keys);

            var title = metadata["Title"];
            Assert.True(title.IsRequired);
            Assert.Equal("Title text", title.DisplayName);
            // A validation's value is the attribute's setting: "true" for Required and the length
            // for MaxLength. Each carries its error message, and Required has none here.
            Assert.Equal(new[] { "RequiredAttribute:true:", "MaxLengthAttribute:10:too long" }, title.Validations.Select(v => v.Name + ":" + v.Value + ":" + v.ErrorMessage));

            var code = metadata["Code"];
            Assert.True(code.IsReadOnly);
            Assert.Equal("Shown", code.DisplayName);
            Assert.Equal(2, code.Order);
            // ReadOnly appears as a validation whose value is "True", capitalized, unlike
            // Required's "true".
            Assert.Equal("ReadOnlyAttribute:True", code.Validations.Select(v => v.Name + ":" + v.Value).Single());

            // "a;b" is split on semicolons into entries whose key and value are both the option
            // text.
            Assert.Equal(new[] { "a=a", "b=b" }, metadata["Choice"].Values.Select(v => v.Key + "=" + v.Value));
        }
    }
}
