namespace MIVONEX.RT.API.Activity
{
    /// <summary>
    /// Holds the documentation of the activity namespace.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
