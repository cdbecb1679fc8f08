/*
 * Drives the store form, its cart and SupportClass helpers under xUnit, with each test given a
 * fresh temp folder whose src/ becomes the current directory, so the relative path ..\Original
 * Source\Books.mdb lands inside it. MakeBooks writes that file as a SQLite database with a Titles
 * table, which the OleDb classes in this document open through Mono.Data.Sqlite. A Windows Forms
 * timer started in the constructor closes each modal form it finds and records its text in
 * messages, so message boxes never block a test and tests can assert on what was shown. Dispose
 * undoes the setup in reverse.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Windows Forms under Mono crashes when test classes run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs in a new folder's src/, so that Form1 finds ..\Original Source\Books.mdb there.
/// </summary>
public class StoreTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own random folder and its
	/// own constructor and Dispose run.
	/// </summary>
	internal System.String folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
	/// <summary>
	/// Field initializers run before the constructor body, so this holds the directory from before
	/// the switch into src/, which Dispose restores.
	/// </summary>
	internal System.String workingDirectory = System.IO.Directory.GetCurrentDirectory();
	// The texts of the message boxes shown so far, each closed by the timer.
	internal List<System.String> messages = new List<System.String>();
	/// <summary>
	/// This is the Windows Forms timer, which ticks on the UI message loop and so also fires inside
	/// the loop a modal box runs.
	/// </summary>
	internal Timer timer = new Timer();

	public StoreTests()
	{
		timer.Interval = 20;
		timer.Tick += delegate
		{
			// Only the first modal form is closed per tick; leaving the loop right after Close
			// stops the enumeration over a collection that Close changes.
			foreach (Form form in Application.OpenForms)
				if (form.Modal)
				{
					messages.Add((System.String) form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
					form.Close();
					break;
				}
		};
		timer.Start();
		// Only the folders are made here; Books.mdb exists only after MakeBooks, so a test that
		// skips it opens the store with no database.
		System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "Original Source"));
		System.IO.Directory.SetCurrentDirectory(System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "src")).FullName);
	}

	public void Dispose()
	{
		timer.Dispose();
		// The current directory leaves the folder before the folder and all its contents are
		// deleted.
		System.IO.Directory.SetCurrentDirectory(workingDirectory);
		System.IO.Directory.Delete(folder, true);
	}

	internal static void MakeBooks(params System.String[] titles)
	{
		// This connection does not set FailIfMissing, so SQLite creates the file; the relative
		// path resolves against the test's src/.
		using (Mono.Data.Sqlite.SqliteConnection connection = new Mono.Data.Sqlite.SqliteConnection("Data Source=../Original Source/Books.mdb"))
		{
			connection.Open();
			Mono.Data.Sqlite.SqliteCommand command = connection.CreateCommand();
			// Creating the table makes MakeBooks a once-per-folder call: a second call would fail
			// on the existing table.
			command.CommandText = "CREATE TABLE Titles (Title TEXT)";
			command.ExecuteNonQuery();
			command.CommandText = "INSERT INTO Titles VALUES (@title)";
			// One parameter is reused for every row, with only its value changed.
			command.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@title"));
			foreach (System.String title in titles)
			{
				// The cast gives ?? a common type, and a null title stores SQL NULL; for example
				// ("Treasure Island", null, "Kidnapped") yields three rows, one of them NULL.
				command.Parameters[0].Value = (System.Object) title ?? DBNull.Value;
				command.ExecuteNonQuery();
			}
		}
	}

	internal static void DoubleClick(Control control)
	{
		// OnDoubleClick is protected, so it is invoked through reflection to raise DoubleClick
		// without mouse input.
		typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new System.Object[] { EventArgs.Empty });
	}

	internal static System.String[] Titles(ListBox listBox)
	{
		System.String[] titles = new System.String[listBox.Items.Count];
		listBox.Items.CopyTo(titles, 0);
		return titles;
	}

	internal static Form1 OpenStore(params System.String[] titles)
	{
		MakeBooks(titles);
		// Show is called so Visible and Location reflect a displayed form in the tests that check
		// them.
		Form1 store = new Form1();
		store.Show();
		return store;
	}

	[Fact]
	public void StartListsEveryTitleSortedOrShowsWhyNot()
	{
		// With no database file, exactly one message box is expected during construction, before
		// Show, and the form still opens with an empty list.
		using (Form1 missing = new Form1())
		{
			Assert.Single(messages);
			missing.Show();
			Assert.True(missing.Visible);
			Assert.Empty(missing.listBox1.Items);
		}

		MakeBooks("Treasure Island", null, "Kidnapped");
		messages.Clear();
		using (Form1 store = new Form1())
			Assert.Equal(new[] { "", "Kidnapped", "Treasure Island" }, Titles(store.listBox1));
		Assert.Empty(messages);
	}

	[Fact]
	public void AddToCartMovesTheSelectedTitle()
	{
		using (Form1 store = OpenStore("A", "B", "C", "D"))
		{
			store.btnAdd.PerformClick();
			Assert.Equal(new[] { "Please select an item to add." }, messages);
			Assert.Equal(4, store.listBox1.Items.Count);

			// Same slot, then the previous one, then none.
			store.listBox1.SelectedIndex = 1;
			// Trace: B leaves and index 1 now holds C; then D at index 2 leaves and the selection
			// falls back to 1; two more adds empty the list. The cart was fed B, D, C, A yet is
			// expected in order A to D.
			store.btnAdd.PerformClick();
			Assert.Equal(new[] { "A", "C", "D" }, Titles(store.listBox1));
			Assert.Equal(1, store.listBox1.SelectedIndex);
			store.listBox1.SelectedIndex = 2;
			DoubleClick(store.listBox1);
			Assert.Equal(1, store.listBox1.SelectedIndex);
			store.btnAdd.PerformClick();
			store.btnAdd.PerformClick();
			Assert.Equal(-1, store.listBox1.SelectedIndex);
			Assert.Empty(store.listBox1.Items);
			Assert.Equal(new[] { "A", "B", "C", "D" }, Titles(store.userCart.listBox1));
		}
	}

	[Fact]
	public void ViewCartOpensItBesideTheStore()
	{
		using (Form1 store = OpenStore("A"))
		{
			store.btnViewCart.PerformClick();
			Assert.True(store.userCart.Visible);
			// The cart sits 10 pixels right of the store's right edge at the same top, and a
			// second click keeps it shown rather than toggling it.
			Assert.Equal(new Point(store.Left + store.Width + 10, store.Top), store.userCart.Location);
			store.btnViewCart.PerformClick();
			Assert.True(store.userCart.Visible);
		}
	}

	[Fact]
	public void RemoveReturnsTheTitleToTheStore()
	{
		using (Form1 store = OpenStore("A", "B", "C"))
		{
			Cart cart = store.userCart;
			store.btnViewCart.PerformClick();
			// Remove on an empty cart gives one message; the cart is then filled directly and the
			// store emptied so the next Remove, with nothing selected, gives the other.
			cart.btnRemove.PerformClick();
			cart.listBox1.Items.AddRange(new System.Object[] { "A", "B", "C" });
			store.listBox1.Items.Clear();
			cart.btnRemove.PerformClick();
			Assert.Equal(new[] { "There are no items in your cart.", "Please select an item to remove." }, messages);

			// The previous slot, then the same one, then none; the store keeps its order.
			cart.listBox1.SelectedIndex = 2;
			// Removing C at index 2 leaves B selected at 1; double-clicking A moves it and B at 0
			// stays selected; the last Remove empties the selection while the store stays sorted.
			cart.btnRemove.PerformClick();
			Assert.Equal(1, cart.listBox1.SelectedIndex);
			cart.listBox1.SelectedIndex = 0;
			DoubleClick(cart.listBox1);
			Assert.Equal(new[] { "A", "C" }, Titles(store.listBox1));
			Assert.Equal(0, cart.listBox1.SelectedIndex);
			cart.btnRemove.PerformClick();
			Assert.Equal(-1, cart.listBox1.SelectedIndex);
			Assert.Equal(new[] { "A", "B", "C" }, Titles(store.listBox1));
		}
	}

	[Fact]
	public void PurchaseEmptiesTheCart()
	{
		using (Form1 store = OpenStore("A"))
		{
			store.btnViewCart.PerformClick();
			store.userCart.listBox1.Items.Add("B");
			store.userCart.btnPurchase.PerformClick();
			Assert.Equal(new[] { "Your order was processed successfully." }, messages);
			Assert.Empty(store.userCart.listBox1.Items);
		}
	}

	[Fact]
	public void ClosingTheCartOnlyHidesIt()
	{
		using (Form1 store = OpenStore("A"))
		{
			store.listBox1.SelectedIndex = 0;
			store.btnAdd.PerformClick();
			store.btnViewCart.PerformClick();
			// Close is expected to hide the cart, keeping its contents for the next View Cart.
			store.userCart.Close();
			Assert.False(store.userCart.Visible);
			store.btnViewCart.PerformClick();
			Assert.True(store.userCart.Visible);
			Assert.Equal(new[] { "A" }, Titles(store.userCart.listBox1));
		}
	}

	[Fact]
	public void DisposingTheStoreDisposesItsCart()
	{
		Form1 store = OpenStore("A");
		store.btnViewCart.PerformClick();
		store.userCart.Close();
		store.Dispose();
		// The cart is disposed with the store even while hidden.
		Assert.True(store.userCart.IsDisposed);
	}

	[Fact]
	public void FontOrsTheFlagsOntoTheStyle()
	{
		Assert.Equal(FontStyle.Italic | FontStyle.Underline | FontStyle.Strikeout, SupportClass.Font(FontStyle.Regular, true, true, true, 10F, GraphicsUnit.Point).Style);
		// The style flags are ORed onto the given style, so Bold with italic gives Bold and
		// Italic.
		Assert.Equal(FontStyle.Bold | FontStyle.Italic, SupportClass.Font(FontStyle.Bold, true, false, false, 10F, GraphicsUnit.Point, "Serif").Style);
		Font baseFont = new Font(FontFamily.GenericSansSerif, 14F);
		// The overload taking a Font keeps its size, here 14.
		Font font = SupportClass.Font(FontStyle.Bold, false, false, true, baseFont);
		Assert.Equal(FontStyle.Bold | FontStyle.Strikeout, font.Style);
		Assert.Equal(14F, font.Size);
	}

	[Fact]
	public void MapTextAlignUsesTheTopRow()
	{
		Assert.Equal(ContentAlignment.TopLeft, SupportClass.MapTextAlign(HorizontalAlignment.Left));
		Assert.Equal(ContentAlignment.TopCenter, SupportClass.MapTextAlign(HorizontalAlignment.Center));
		Assert.Equal(ContentAlignment.TopRight, SupportClass.MapTextAlign(HorizontalAlignment.Right));
		// A value outside the three named members maps to MiddleLeft.
		Assert.Equal(ContentAlignment.MiddleLeft, SupportClass.MapTextAlign((HorizontalAlignment) 7));
	}

	internal static System.Data.OleDb.OleDbConnection Open()
	{
		// OleDbConnection above swaps backslashes for the platform separator, ignores Provider and
		// requires the file, so MakeBooks must run first.
		System.Data.OleDb.OleDbConnection connection = new System.Data.OleDb.OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=..\\Original Source\\Books.mdb;");
		connection.Open();
		return connection;
	}

	[Fact]
	public void TransactionManagerRollsBackAndCommits()
	{
		// No titles gives an empty Titles table for the inserts below.
		MakeBooks();
		SupportClass.TransactionManager.ConnectionHashTable manager = SupportClass.TransactionManager.manager;
		// Manual mode set on a new connection begins a transaction; RollBack undoes it and begins
		// the next one, which Commit keeps.
		System.Data.OleDb.OleDbConnection rolledBack = Open();
		// A connection the manager has not seen reports false.
		Assert.False(manager.GetAutoCommit(rolledBack));
		manager.SetAutoCommit(rolledBack, false);
		System.Data.OleDb.OleDbCommand statement = manager.CreateStatement(rolledBack);
		statement.CommandText = "INSERT INTO Titles VALUES ('Lost')";
		statement.ExecuteReader();
		manager.RollBack(rolledBack);
		manager.PrepareStatement(rolledBack, "INSERT INTO Titles VALUES ('Kept')").ExecuteReader();
		manager.Commit(rolledBack);
		rolledBack.Close();

		// Manual mode set on a registered connection: Commit keeps what ran since and begins the
		// next transaction, which RollBack undoes.
		System.Data.OleDb.OleDbConnection committed = Open();
		manager.SetAutoCommit(committed, true);
		manager.SetAutoCommit(committed, false);
		manager.PrepareStatement(committed, "INSERT INTO Titles VALUES ('Kept too')").ExecuteReader();
		manager.Commit(committed);
		manager.PrepareStatement(committed, "INSERT INTO Titles VALUES ('Lost too')").ExecuteReader();
		manager.RollBack(committed);
		// The value 2 is what the manager reports before any isolation level is set.
		Assert.Equal(2, manager.GetTransactionIsolation(committed));
		manager.SetTransactionIsolation(committed, (int) System.Data.IsolationLevel.Serializable);
		Assert.Equal((int) System.Data.IsolationLevel.Serializable, manager.GetTransactionIsolation(committed));

		// A fresh Form1 reads the file on its own connection, so only committed rows can appear
		// and both rollbacks are proven.
		using (Form1 store = new Form1())
			Assert.Equal(new[] { "Kept", "Kept too" }, Titles(store.listBox1));
	}
}
