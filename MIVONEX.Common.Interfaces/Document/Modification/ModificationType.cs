/*
 * Change kinds for properties (created, changed, removed) and items (added, deleted, moved).
 */
namespace MIVONEX.Common.Interfaces.Document.Modification
{
    public enum ModificationType
    {
        PropertyCreated,
        PropertyChanged,
        PropertyRemoved,
        ItemAdded,
        ItemDeleted,
        ItemMoved
    }
}
