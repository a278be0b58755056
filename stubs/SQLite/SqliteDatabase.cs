// Stand-in for the SQLite plug-in's SqliteDatabase script, handing on to Microsoft.Data.Sqlite.
// The file is opened, or created, under Application.persistentDataPath; each call opens its own
// connection (no pooling, so a deleted or replaced file is seen at once).
// ExecuteQuery returns the game's DataTable (src/EditorController.cs): Columns in the order and with
// the names the query gives them, one DataRow per row; INTEGER as int (long when it does not fit),
// REAL as double, TEXT as string, BLOB as byte[], NULL as null.
// Parameters: args[i] binds to the parameter named @p<i> in the SQL, e.g.
//   ExecuteNonQuery("INSERT INTO FRIENDS VALUES(@p0, @p1, @p2)", name, id, picture);
// a null argument binds SQL NULL. Any error throws SqliteException with SQLite's message.
using System;
using System.IO;
using Sqlite = Microsoft.Data.Sqlite;

public class SqliteException : Exception
{
	public SqliteException(string message) : base(message) { }
	public SqliteException(string message, Exception inner) : base(message, inner) { }
}

public class SqliteDatabase
{
	readonly string connectionString;

	public SqliteDatabase(string fileName)
	{
		try
		{
			string path = Path.Combine(UnityEngine.Application.persistentDataPath, fileName);
			connectionString = new Sqlite.SqliteConnectionStringBuilder
			{
				DataSource = path,
				Mode = Sqlite.SqliteOpenMode.ReadWriteCreate,
				Pooling = false
			}.ToString();
			using (Sqlite.SqliteConnection connection = new Sqlite.SqliteConnection(connectionString))
				connection.Open();
		}
		catch (Exception e)
		{
			throw new SqliteException("Could not open database " + fileName + ": " + e.Message, e);
		}
	}

	public DataTable ExecuteQuery(string sql, params object[] args)
	{
		try
		{
			using (Sqlite.SqliteConnection connection = Open())
			using (Sqlite.SqliteCommand command = Command(connection, sql, args))
			using (Sqlite.SqliteDataReader reader = command.ExecuteReader())
			{
				DataTable table = new DataTable();
				for (int i = 0; i < reader.FieldCount; i++)
					table.Columns.Add(reader.GetName(i));
				while (reader.Read())
				{
					object[] values = new object[reader.FieldCount];
					for (int i = 0; i < values.Length; i++)
						values[i] = Plain(reader.GetValue(i));
					table.AddRow(values);
				}
				return table;
			}
		}
		catch (Exception e) when (!(e is SqliteException))
		{
			throw new SqliteException(e.Message, e);
		}
	}

	public void ExecuteNonQuery(string sql, params object[] args)
	{
		try
		{
			using (Sqlite.SqliteConnection connection = Open())
			using (Sqlite.SqliteCommand command = Command(connection, sql, args))
				command.ExecuteNonQuery();
		}
		catch (Exception e) when (!(e is SqliteException))
		{
			throw new SqliteException(e.Message, e);
		}
	}

	Sqlite.SqliteConnection Open()
	{
		Sqlite.SqliteConnection connection = new Sqlite.SqliteConnection(connectionString);
		connection.Open();
		return connection;
	}

	static Sqlite.SqliteCommand Command(Sqlite.SqliteConnection connection, string sql, object[] args)
	{
		Sqlite.SqliteCommand command = connection.CreateCommand();
		command.CommandText = sql;
		if (args != null)
			for (int i = 0; i < args.Length; i++)
				command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
		return command;
	}

	static object Plain(object value)
	{
		if (value is DBNull)
			return null;
		if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
			return (int)(long)value;
		return value;
	}
}
