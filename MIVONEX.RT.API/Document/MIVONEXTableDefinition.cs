using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.Common.DTO;

namespace MIVONEX.RT.API.Document
{
  /// <summary>
  /// An MIVONEXTableDefinition is a class that provides the meta-data by which
  /// a MIVONEXDocument is stored.  It essentially is the MIVONEXTable object before
  /// Load is called to populate the MIVONEXTable.DataRows object
  /// </summary>
  public class MIVONEXTableDefinition : ModelObject
  {
    /// <summary>
    /// Starts with an empty column list and no table name.
    /// </summary>
    public MIVONEXTableDefinition()
    {
      internalColumnDefinitions = new List<MIVONEXColumnDefinition>( );
    }

    /// <summary>
    /// A constructor that allows passing in the name of the document being represented.
    /// It initializes the table name.  It also initializes all internal lists.
    /// </summary>
    /// <param name="tableName">The document name</param>
    public MIVONEXTableDefinition(string tableName)
      : this( )
    {
      this.TableName = tableName;
    }



    /// <summary>
    /// Adds a new column definition to the table definition
    /// </summary>
    /// <param name="columnName">The name of the column</param>
    /// <param name="columnDataType">The data type for the column</param>
    /// <returns></returns>
    public MIVONEXTableDefinition AppendColumnDefinition( string columnName, DtoMIVONEXDataType columnDataType )
    {
      // Returns this definition, so calls chain, e.g. new
      // MIVONEXTableDefinition("T").AppendColumnDefinition("A", t1).AppendColumnDefinition("B",
      // t2).
      return AppendColumnDefinition( new MIVONEXColumnDefinition( columnName, columnDataType ) );
    }
    internal MIVONEXTableDefinition AppendColumnDefinition( string columnName, DtoMIVONEXDataType columnDataType, bool isDynamic )
    {
      MIVONEXColumnDefinition definition = new MIVONEXColumnDefinition( columnName, columnDataType );
      definition.IsDynamic = isDynamic;
      return AppendColumnDefinition( definition );
    }
    /// <summary>
    /// Adds a new column definition to the table definition
    /// </summary>
    /// <param name="columnToAdd">The column definition to add</param>
    public MIVONEXTableDefinition AppendColumnDefinition( MIVONEXColumnDefinition columnToAdd )
    {
      if (columnToAdd == null)
      {
        throw new ArgumentNullException( "columnToAdd", "column definition can't be null" );
      }

      // Names are case-insensitive, so "Id" is rejected when "ID" is present. The column name is
      // passed as the exception's parameter name.
      if (internalColumnDefinitions.Any( d => d.Name.Equals( columnToAdd.Name, StringComparison.InvariantCultureIgnoreCase ) ))
      {
        throw new ArgumentException( "Table definition already contains a column with the same name", columnToAdd.Name );
      }

      internalColumnDefinitions.Add( columnToAdd );
      return this;
    }

    /// <summary>
    /// The table name of the document
    /// This would correlate to the table name in the ODBC based document
    /// and would be prepended to the field name in the generated query
    /// </summary>
    public string TableName
    {
      get { return this.GetValue<string>( "TableName" ); }
      internal set { this.SetValue<string>( "TableName", value ); }
    }
    /// <summary>
    /// An internal reference to the document type that owns this table
    /// This is used internally in Document Manager when getting a document type
    /// </summary>
    public MIVONEXDocumentType DocumentTypeOwner { get; internal set; }
    /// <summary>
    /// A collection of column definitions that meta-data for columns
    /// Can't be made visible outside of assembly for serialization concerns      
    /// </summary>
    internal List<MIVONEXColumnDefinition> internalColumnDefinitions
    {
      get { return this.GetValue<List<MIVONEXColumnDefinition>>( "internalColumnDefinitions" ); }
      set { this.SetValue<List<MIVONEXColumnDefinition>>( "internalColumnDefinitions", value ); }
    }
    /// <summary>
    /// Returns a read-only copy of the internal collection of column definitions
    /// </summary>
    public ReadOnlyCollection<MIVONEXColumnDefinition> ColumnDefinitions
    {
      get { return this.internalColumnDefinitions.AsReadOnly( ); }
    }

    /// <summary>
    /// Compares this table definition with another one by table name and non-dynamic columns
    /// </summary>
    /// <param name="other">The table definition to compare with</param>
    internal bool isTableDefinitionEqual( MIVONEXTableDefinition other )
    {
      if (other == null)
        return false;
      // TableName must be set on this instance, since Equals is called on it.
      if (!this.TableName.Equals( other.TableName, StringComparison.InvariantCultureIgnoreCase ))
        return false;
      // The count covers all columns, dynamic ones included, while the loops below skip dynamic
      // columns on the side being iterated. For example, A,B against A,B plus a dynamic C is 2
      // against 3, so false.
      if (this.ColumnDefinitions.Count != other.ColumnDefinitions.Count)
        return false;
      //make sure both right and left columns exist in left and right
      foreach (MIVONEXColumnDefinition internalColumn in internalColumnDefinitions.Where( c=> c.IsDynamic == false))
      {
        if(other.ColumnDefinitions.FirstOrDefault(c=>c.Name.Equals(internalColumn.Name, StringComparison.InvariantCultureIgnoreCase) && c.ColumnType == internalColumn.ColumnType) == null)
          return false;
      }
      foreach (MIVONEXColumnDefinition otherColumn in other.ColumnDefinitions.Where( c=> c.IsDynamic == false))
      {
        if(this.ColumnDefinitions.FirstOrDefault(c=>c.Name.Equals(otherColumn.Name, StringComparison.InvariantCultureIgnoreCase) && c.ColumnType == otherColumn.ColumnType) == null)
          return false;
      }
      return true;
    }
  }

}
