/*
 * Provides helpers for building fonts and mapping text alignment, plus a static table of
 * per-connection OLE DB transaction settings. Callers get commands from CreateStatement,
 * PrepareStatement or PrepareCall, which attach whatever transaction is stored for that
 * connection. SetAutoCommit, Commit and RollBack begin transactions, using any isolation level
 * stored earlier by SetTransactionIsolation. Every entry is keyed by the connection object and
 * lives in one static table shared by all callers until it is removed.
 */
using System;
using System.Data.OleDb;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

public class SupportClass
{
	/// <summary>
	/// Each Font overload ORs the flags into the given style, so Bold with italic true gives
	/// Bold|Italic. This one uses the generic sans-serif family.
	/// </summary>
	public static System.Drawing.Font Font(System.Drawing.FontStyle fontStyle, bool italic, bool underline, bool strikeOut, float size, System.Drawing.GraphicsUnit graphicsUnit)
	{
		System.Drawing.FontStyle fs = fontStyle;
		if (italic) fs = fs | FontStyle.Italic;
		if (underline) fs = fs | FontStyle.Underline;
		if (strikeOut) fs = fs | FontStyle.Strikeout;
		return new System.Drawing.Font(FontFamily.GenericSansSerif, size, fs, graphicsUnit);
	}
	
	public static System.Drawing.Font Font(System.Drawing.FontStyle fontStyle, bool italic, bool underline, bool strikeOut, float size, System.Drawing.GraphicsUnit graphicsUnit, System.String fontName)
	{
		System.Drawing.FontStyle fs = fontStyle;
		if (italic) fs = fs | FontStyle.Italic;
		if (underline) fs = fs | FontStyle.Underline;
		if (strikeOut) fs = fs | FontStyle.Strikeout;
		return new System.Drawing.Font(fontName, size, fs, graphicsUnit);
	}

    /// <summary>
    /// Keeps the base font's family and size and changes only its style.
    /// </summary>
    public static System.Drawing.Font Font(System.Drawing.FontStyle fontStyle, bool italic, bool underline, bool strikeOut, System.Drawing.Font baseFont) 
	{
		System.Drawing.FontStyle fs = fontStyle;
		if (italic) fs = fs | FontStyle.Italic;
		if (underline) fs = fs | FontStyle.Underline;
		if (strikeOut) fs = fs | FontStyle.Strikeout;
        return new System.Drawing.Font(baseFont, fs);
    }
	
	/// <summary>
	/// Maps to the top row of ContentAlignment; any value outside the three cases falls back to
	/// MiddleLeft.
	/// </summary>
	public static System.Drawing.ContentAlignment MapTextAlign(System.Windows.Forms.HorizontalAlignment align)
	{
		System.Drawing.ContentAlignment contentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
		
		switch(align)
		{
		    case System.Windows.Forms.HorizontalAlignment.Center:
                contentAlignment = System.Drawing.ContentAlignment.TopCenter;
				break;
			case System.Windows.Forms.HorizontalAlignment.Left:
                contentAlignment = System.Drawing.ContentAlignment.TopLeft;
				break;
			case System.Windows.Forms.HorizontalAlignment.Right:
                contentAlignment = System.Drawing.ContentAlignment.TopRight;
				break;
		}
		return contentAlignment;
	}

	// Support class to save Oledb transactions
	public class TransactionManager
	{
		/// <summary>
		/// One table for the whole process; entries stay until a caller removes them.
		/// </summary>
		public static ConnectionHashTable manager = new ConnectionHashTable();
		
		public class ConnectionHashTable : System.Collections.Hashtable
		{
			public System.Data.OleDb.OleDbCommand CreateStatement(System.Data.OleDb.OleDbConnection connection)
			{
				System.Data.OleDb.OleDbCommand command = connection.CreateCommand();
				// The Hashtable indexer yields null for an unknown key, which serves as the "not
				// registered" test throughout.
				if (this[connection] != null)
				{
					ConnectionProperties props = (ConnectionProperties) this[connection];
					command.Transaction = props.Transaction;
				}
				else
				{
					// Defaults to the previous behavior for compatibility with old code:
					// manual transactions, singlethreaded access, transaction level from connection
					ConnectionProperties props = new ConnectionProperties();
					props.AutoCommit = false;
					props.TransactionLevel = default(System.Data.IsolationLevel);
					command.Transaction = props.Transaction;
					// A new entry has no transaction until SetAutoCommit(false), Commit or
					// RollBack begins one, so this command gets a null Transaction.
					Add(connection,props);
				}
				return command;
			}
			
			public void Commit(System.Data.OleDb.OleDbConnection connection)
			{
				// Acts only for a registered connection with AutoCommit false and a transaction, and
				// then begins the next transaction. Otherwise the call does nothing.
				if ((this[connection] != null) && !((ConnectionProperties) this[connection]).AutoCommit)
				{
					OleDbTransaction tr = ((ConnectionProperties) this[connection]).Transaction;
					if (tr != null)
					{
						tr.Commit();
						// Ending a transaction begins the next one straight away, so a connection
						// with AutoCommit off always has one open; BeginTransaction needs the
						// connection open.
						SetAutoCommit(connection, false);
					}
				}
			}
			
			public void RollBack(System.Data.OleDb.OleDbConnection connection)
			{
				if ((this[connection] != null) && !((ConnectionProperties) this[connection]).AutoCommit)
				{
					OleDbTransaction tr = ((ConnectionProperties) this[connection]).Transaction;
					if (tr != null)
					{
						tr.Rollback();
						SetAutoCommit(connection, false);
					}
				}
			}
			
			public void SetAutoCommit(System.Data.OleDb.OleDbConnection connection, bool autoCommit)
			{
				if (this[connection] != null)
				{
					ConnectionProperties props = (ConnectionProperties) this[connection];
					props.AutoCommit = autoCommit;
					// Turning AutoCommit on leaves the stored transaction reference as it was. The
					// zero default of IsolationLevel stands for "no level chosen", which picks the
					// overload without a level.
					if (!autoCommit)
					{
						// Checks if the Ole connection has a programmer-requested transaction level
						if (props.TransactionLevel == default(System.Data.IsolationLevel))
							props.Transaction = connection.BeginTransaction();
						else
							props.Transaction = connection.BeginTransaction(props.TransactionLevel);
					}
				}
				else
				{
					// Defaults to the previous behavior for compatibility with old code, singlethreaded access
					ConnectionProperties props = new ConnectionProperties();
					props.AutoCommit = autoCommit;
					props.TransactionLevel = default(System.Data.IsolationLevel);
					// For a new entry, a transaction begins only when AutoCommit is turned off.
					if (!autoCommit)
						props.Transaction = connection.BeginTransaction();
					Add(connection,props);
				}
			}
			
			/// <summary>
			/// A reference type, so changes made through a cast from the table update the stored
			/// entry itself.
			/// </summary>
			private class ConnectionProperties
			{
				public bool AutoCommit;
				public System.Data.OleDb.OleDbTransaction Transaction;
				public System.Data.IsolationLevel TransactionLevel;
			}
			
			
			/// <summary>
			/// Identical to PrepareCall: CreateStatement followed by setting the command text.
			/// </summary>
			public System.Data.OleDb.OleDbCommand PrepareStatement(System.Data.OleDb.OleDbConnection connection, System.String sql)
			{
				System.Data.OleDb.OleDbCommand command = CreateStatement(connection);
				command.CommandText = sql;
				return command;				
			}
			
			public System.Data.OleDb.OleDbCommand PrepareCall(System.Data.OleDb.OleDbConnection connection, System.String sql)
			{
				System.Data.OleDb.OleDbCommand command = CreateStatement(connection);
				command.CommandText = sql;
				return command;
			}

			// Used to know how to configure the OleDbTransaction (Different transactions may have been configured for the same connection)
			public void SetTransactionIsolation(System.Data.OleDb.OleDbConnection connection, int level)
			{
				if (this[connection] != null)
				{
					ConnectionProperties props = (ConnectionProperties) this[connection];
					// The int is cast without a range check; the level only takes effect when a
					// later call begins a transaction.
					props.TransactionLevel = (System.Data.IsolationLevel) level;
				}
				else
				{
					ConnectionProperties props = new ConnectionProperties();
					props.AutoCommit = false;
					props.TransactionLevel = (System.Data.IsolationLevel) level;
					// Registers with AutoCommit false but begins no transaction.
					Add(connection,props);
				}
			}
			
			public int GetTransactionIsolation(System.Data.OleDb.OleDbConnection connection)
			{
				if (this[connection] != null)
				{
					ConnectionProperties props = (ConnectionProperties) this[connection];
					// Returns the stored level as an int, or the fixed fallback 2 both when no
					// level was set and when the connection is unknown.
					if (props.TransactionLevel != default(System.Data.IsolationLevel))
                        return (int) props.TransactionLevel;
					else
						// Defaults to Read Commited (ODBC driver default)
                        return 2;
				}
				else
					return 2;
			}
			
			public bool GetAutoCommit(System.Data.OleDb.OleDbConnection connection)
			{
				// An unregistered connection reports false, matching the state CreateStatement
				// gives new entries.
				if (this[connection] != null)
					return ((ConnectionProperties) this[connection]).AutoCommit;	
				else
					return false;
			}
		}
	}
	
}
