/*
 * Input kinds named by InputType attributes on DTO properties, e.g. textarea and enumeration on
 * DtoDesignerRole; PlatformDropdownType lists dropdown kinds, with none set to 0.
 */
namespace MIVONEX.Common.DTO.Metadata
{
    public enum InputType
    {
        text,
        number,
        email,
        date,
        url,
        password,
        radio,
        checkbox,
        textarea,
        colorpicker,
        dictionary,
        enumeration,
        nestedClass,
        file,
        fieldPicker
    }

    public enum PlatformDropdownType
    {
        none = 0,
        document,
        media,
        multiFieldSelection,
        fieldAssignment,
        singleFieldSelection
    }
}
