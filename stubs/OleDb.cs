// Stand-in for the Microsoft Jet OLE DB provider, which Mono lacks. It holds only the OLE DB members
// that src/ calls and hands each one on to SQLite through Mono.Data.Sqlite: the Data Source names a
// SQLite file, which must exist as a Jet database must. The Provider is not checked.
namespace System.Data.OleDb
{
	public class OleDbConnection
	{
		internal Mono.Data.Sqlite.SqliteConnection connection;
		public OleDbConnection(System.String connectionString)
		{
			System.Data.Common.DbConnectionStringBuilder builder = new System.Data.Common.DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			Mono.Data.Sqlite.SqliteConnectionStringBuilder sqlite = new Mono.Data.Sqlite.SqliteConnectionStringBuilder();
			sqlite.DataSource = ((System.String) builder["Data Source"]).Replace('\\', System.IO.Path.DirectorySeparatorChar);
			sqlite.FailIfMissing = true;
			connection = new Mono.Data.Sqlite.SqliteConnection(sqlite.ToString());
		}
		
		public void Open()
		{
			connection.Open();
		}
		
		public void Close()
		{
			connection.Close();
		}
		
		public OleDbCommand CreateCommand()
		{
			OleDbCommand command = new OleDbCommand();
			command.command = connection.CreateCommand();
			return command;
		}
		
		public OleDbTransaction BeginTransaction()
		{
			OleDbTransaction transaction = new OleDbTransaction();
			transaction.transaction = connection.BeginTransaction();
			return transaction;
		}
		
		public OleDbTransaction BeginTransaction(System.Data.IsolationLevel isolationLevel)
		{
			OleDbTransaction transaction = new OleDbTransaction();
			transaction.transaction = connection.BeginTransaction(isolationLevel);
			return transaction;
		}
	}
	
	public class OleDbCommand
	{
		internal Mono.Data.Sqlite.SqliteCommand command;
		
		public System.String CommandText
		{
			set { command.CommandText = value; }
		}
		
		public OleDbTransaction Transaction
		{
			set { command.Transaction = value == null ? null : value.transaction; }
		}
		
		public OleDbDataReader ExecuteReader()
		{
			OleDbDataReader reader = new OleDbDataReader();
			reader.reader = command.ExecuteReader();
			return reader;
		}
	}
	
	public class OleDbDataReader
	{
		internal Mono.Data.Sqlite.SqliteDataReader reader;
		
		public bool Read()
		{
			return reader.Read();
		}
		
		public void Close()
		{
			reader.Close();
		}
		
		public System.Object this[System.String name]
		{
			get { return reader[name]; }
		}
	}
	
	public class OleDbTransaction
	{
		internal Mono.Data.Sqlite.SqliteTransaction transaction;
		
		public void Commit()
		{
			transaction.Commit();
		}
		
		public void Rollback()
		{
			transaction.Rollback();
		}
	}
}
