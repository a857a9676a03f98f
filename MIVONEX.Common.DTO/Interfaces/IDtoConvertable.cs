/*
 * Converts an object to DTO type D and updates from one, returning E.
 */
namespace MIVONEX.Common.DTO.Interfaces
{
    public interface IDtoConvertable<D, E>
    {
         D ConvertToDTO();
         E UpdateFromDTO(D dtoObject);

    }
}
