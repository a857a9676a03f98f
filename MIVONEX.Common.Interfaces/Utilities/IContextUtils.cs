using System;
using MIVONEX.Common.DTO.Database;

namespace MIVONEX.Common.Interfaces.Utilities
{
    /// <summary>
    /// The parameterless ForceDeleteDatabase and InitializeDatabase use the connection string from
    /// the config file. Every other database operation needs an explicit connection string and
    /// provider pair, and MigrateDatabase has only that form. ForceDeleteDatabase removes the whole
    /// database, so check which connection it targets before calling it. DatabaseModelMatches does
    /// not check the connection string, so validate it first. CheckContextDatabase returns a status
    /// and a message through its out parameter, and it can also throw when a check fails.
    /// </summary>
    public interface IContextUtils
    {
        /// <summary>
        /// Combines checks for database existance, model consistency, and for migrations.
        /// Throws and appropriate exception that clients should handle if these checks fail.
        /// </summary>
        DatabaseStatus CheckContextDatabase( out String message );

        /// <summary>
        /// Checks to see if a database exists.
        /// </summary>
        /// <param name="connectionString">Connection string describing the database to check.</param>
        /// <param name="provider">Provider to use.</param>
        /// <returns>True if database exists else false.</returns>
        bool CheckDatabaseExists( String connectionString, String provider );

        /// <summary>
        /// Checks to see if the database has the correct schema.
        /// Throws appropriate exceptions if there are missing fields or tables.
        /// </summary>
        /// <param name="connectionString">Connection string describing the database to check.</param>
        /// <param name="provider">Provider to use.</param>
        void AssertDatabaseHasCorrectModel( String connectionString, String provider );

        /// <summary>
        /// Checks to see if the database given by the connection string is of the same version as my model.
        /// Currently has no error checking for the connection string being null, empty, or invalid.
        /// </summary>
        /// <param name="connectionString">Connection string describing the database to check.</param>
        /// <param name="provider">Provider to use.</param>
        /// <returns>True if the model matches the database.</returns>
        bool DatabaseModelMatches( String connectionString, String provider );

        /// <summary>
        /// Forces a deletion of the database.
        /// </summary>
        void ForceDeleteDatabase();

        /// <summary>
        /// Forces a deletion of the database.
        /// </summary>
        /// <param name="connectionString">Connection string describing the database to delete.</param>
        /// <param name="provider">Provider to use.</param>
        void ForceDeleteDatabase( String connectionString, String provider );

        /// <summary>
        /// Initialize the database using the connection string from the config file
        /// </summary>
        void InitializeDatabase();

        /// <summary>
        /// Initialize the database given the connection string
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="provider">Provider to use.</param>
        void InitializeDatabase( String connectionString, String provider );

        /// <summary>
        /// Performs database migration.
        /// </summary>
        void MigrateDatabase( String connectionString, String provider );
    }
}
