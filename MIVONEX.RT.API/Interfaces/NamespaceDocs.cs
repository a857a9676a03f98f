using System.Runtime.CompilerServices;

namespace MIVONEX.RT.API.Interfaces
{
    // This class exists to hold namespace-level documentation
    /// <remarks>Namespaces</remarks>
    internal class NamespaceDoc
    {
        // No code here. This only exists to document the namespace.
    }
}
