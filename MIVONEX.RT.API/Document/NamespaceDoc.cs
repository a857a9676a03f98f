/*
 * Declares an empty class with no members in the document namespace.
 */
namespace MIVONEX.RT.API.Document
{
  /// <summary>
  /// With no access modifier, it is internal to this assembly.
  /// </summary>
  class NamespaceDoc
  {
  }
}
