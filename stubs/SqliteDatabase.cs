// Stand-in for the SQLite plug-in: hands each query on to Microsoft.Data.Sqlite, on a file in
// Application.persistentDataPath. Columns come back typed object, holding what SQLite returns.
using System;
using System.Data;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

public class SqliteException : Exception
{
    public SqliteException(string message) : base(message) { }
}

public class SqliteDatabase
{
    string connectionString;

    public SqliteDatabase(string dbName)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        connectionString = "Data Source=" + Path.Combine(Application.persistentDataPath, dbName);
    }

    public DataTable ExecuteQuery(string query)
    {
        var table = new DataTable();
        run(query, command =>
        {
            using (var reader = command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++) table.Columns.Add(reader.GetName(i), typeof(object));
                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    table.Rows.Add(values);
                }
            }
        });
        return table;
    }

    public void ExecuteNonQuery(string query)
    {
        run(query, command => command.ExecuteNonQuery());
    }

    void run(string query, Action<SqliteCommand> action)
    {
        try
        {
            using (var connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                // The game's SQL quotes values with ", which this SQLite refuses unless it is allowed.
                SQLitePCL.raw.sqlite3_db_config(connection.Handle, 1013 /* SQLITE_DBCONFIG_DQS_DML */, 1, out _);
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = query;
                    action(command);
                }
            }
        }
        catch (Microsoft.Data.Sqlite.SqliteException e)
        {
            throw new SqliteException(e.Message);
        }
    }
}
