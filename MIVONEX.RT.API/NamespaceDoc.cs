// ReSharper disable once CheckNamespace
namespace MIVONEX.RT.API
{
    /// <summary>
    /// A logical namespace hierarchy for top-level MIVONEX.RT API features.
    /// </summary>
    class NamespaceDoc
    {
    }
}
