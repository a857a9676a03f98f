using MIVONEX.RT.API.Document.Model;
using MIVONEX.Common.DTO;

namespace MIVONEX.RT.API.Document
{
  /// <summary>
  /// An MIVONEXColumnDefinition is a class that stores the meta-data for a column
  /// element in a given MIVONEXTable
  /// </summary>
  public class MIVONEXColumnDefinition : ModelObject
  {
    /// <summary>
    /// Sets nothing itself; the two-argument constructor chains here first, so setup added here
    /// runs before its assignments.
    /// </summary>
    public MIVONEXColumnDefinition()
    {
    }


    /// <summary>
    /// A Constructor that allows passing in the column name and data type for the column
    /// </summary>
    /// <param name="columnName">The name of the column</param>
    /// <param name="dataType">The data type of the colum</param>
    public MIVONEXColumnDefinition( string columnName, DtoMIVONEXDataType dataType )
      : this( )
    {
      this.ColumnType = dataType;
      this.Name = columnName;
    }




    /// <summary>
    /// An enum that describes the data type for a given column
    /// </summary>
    public DtoMIVONEXDataType ColumnType
    {
      // Each property is stored under a string key; getter and setter keys must match or writes
      // are never read back.
      get { return this.GetValue<DtoMIVONEXDataType>( "ColumnType" ); }
      // Internal setter: outside this assembly the column is read-only.
      internal set { this.SetValue<DtoMIVONEXDataType>( "ColumnType", value ); }
    }
    /// <summary>
    /// The name of the column as it appears in the document
    /// </summary>
    public string Name
    {
      get { return this.GetValue<string>( "Name" ); }
      internal set { this.SetValue<string>( "Name", value ); }
    }
    /// <summary>
    /// A flag signifying whether or not the column was added dynamically/at runtime
    /// </summary>
    public bool IsDynamic
    {
      get { return this.GetValue<bool>( "IsDynamic" ); }
      internal set { this.SetValue<bool>( "IsDynamic", value ); }
    }
  }
}
