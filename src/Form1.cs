/*
 * Runs the main store window, fills its list of titles from a database at startup, and moves
 * chosen titles into the one Cart window it owns. Titles move by being added to the other form's
 * list box and removed from this one, so each title sits in only one of the two lists. The
 * database read gets its command through SupportClass.TransactionManager and unregisters the
 * connection afterwards.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Timers;

public class Form1 : System.Windows.Forms.Form
{
	internal Cart userCart;
	internal System.ComponentModel.Container components;
	internal System.Windows.Forms.ListBox listBox1;
	internal System.Windows.Forms.Button btnAdd;
	internal System.Windows.Forms.Button btnViewCart;
	internal System.Windows.Forms.Label label1;
	private void InitBlock()
	{
		// The cart is built before InitializeComponent, so it exists before any button can reach
		// it.
		userCart = new Cart(this);
		components = new System.ComponentModel.Container();
		// The cart is disposed with this form's components, so it ends with the store form.
		components.Add(userCart);
	}
	public Form1()
	{
		InitBlock();
		InitializeComponent();
		listBox1.DoubleClick += new System.EventHandler(this.btnAdd_click);
		retrieveData();
	}
	
	protected override void Dispose(bool disposing)
	{
		base.Dispose(true);
		if (disposing && components != null)
			components.Dispose();
	}
	
	private void btnViewCart_click(object source, System.EventArgs e)
	{
		if (userCart.Visible)
			userCart.BringToFront();
		else
		{
			userCart.Show();
			// Set after Show, it places the cart 10 pixels to the right of the store: Left 100 and
			// Width 685 give x 795, level with this form's top.
			userCart.Location = new Point(Left + Width + 10, Top);
		}
	}

	private void btnAdd_click(object source, System.EventArgs e)
	{
		if (listBox1.SelectedItem == null)
		{
			MessageBox.Show("Please select an item to add.", "Error!", MessageBoxButtons.OK);
		}
		else
		{
			int index = listBox1.SelectedIndex;
			System.String label = (System.String)listBox1.SelectedItem;

			userCart.listBox1.Items.Add(label);

			listBox1.Items.Remove(label);

			// Same selection rule as the cart's Remove: the next row moves up into the index, or
			// the previous row is picked when the last one went.
			if (index < listBox1.Items.Count)
				listBox1.SelectedIndex = index;
			else if (index > 0)
				listBox1.SelectedIndex = index - 1;
		}
	}

	private void retrieveData()
	{
		System.String connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=..\\Original Source\\Books.mdb;";
		System.String dataString = "Select Title from Titles";

		try
		{
			OleDbConnection myAccessConn = new OleDbConnection(connectionString);
			myAccessConn.Open();

			// Registers the connection with the shared manager; a new entry starts with no
			// transaction, so the command runs without one.
			OleDbCommand stmt = SupportClass.TransactionManager.manager.CreateStatement(myAccessConn);

			stmt.CommandText = dataString;
			OleDbDataReader rs = stmt.ExecuteReader();
			System.Collections.ArrayList books = new System.Collections.ArrayList();
			while (rs.Read())
				books.Add(System.Convert.ToString(rs["Title"]));
			rs.Close();
			myAccessConn.Close();
			// Dropping the entry keeps the static table from holding on to the closed connection.
			SupportClass.TransactionManager.manager.Remove(myAccessConn);
				
			// Titles are collected first, so the list is only replaced after every row was read;
			// on failure the message is shown and the list is left as it was.
			listBox1.Items.Clear();
			listBox1.Items.AddRange(books.ToArray());
		}
		catch (System.Exception e)
		{
			MessageBox.Show(e.Message);
		}
	}

	
	private void InitializeComponent()
	{
		this.listBox1 = new System.Windows.Forms.ListBox();
		this.btnAdd = new System.Windows.Forms.Button();
		this.btnViewCart = new System.Windows.Forms.Button();
		this.label1 = new System.Windows.Forms.Label();
		this.SuspendLayout();
		// 
		// Form1
		// 
		this.BackColor = System.Drawing.Color.FromArgb(255, 192, 128);
		this.ForeColor = System.Drawing.Color.DarkGray;
		this.Text = "Bookstore";
		this.AutoScaleBaseSize = new System.Drawing.Size(6, 16);
		this.ClientSize = new System.Drawing.Size(669, 418);
		this.listBox1.BackColor = System.Drawing.Color.FromArgb(255, 192, 128);
		this.listBox1.Font = new System.Drawing.Font("MS Shell Dlg", 12F ,System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
		this.listBox1.Location = new System.Drawing.Point(8, 88);
		this.listBox1.Size = new System.Drawing.Size(656, 277);
		this.listBox1.TabIndex = 0;
		this.listBox1.Text = "listBox1";
		this.listBox1.BorderStyle = BorderStyle.FixedSingle;
		this.listBox1.Sorted = true;
		this.listBox1.UseTabStops = true;
		// 
		// btnAdd
		// 
		this.btnAdd.Font = new System.Drawing.Font("MS Shell Dlg", 12F ,System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
		this.btnAdd.Location = new System.Drawing.Point(400, 376);
		this.btnAdd.Size = new System.Drawing.Size(120, 32);
		this.btnAdd.TabIndex = 1;
		this.btnAdd.Text = "Add to Cart";
		this.btnAdd.Click += new System.EventHandler(this.btnAdd_click);
		// 
		// btnViewCart
		// 
		this.btnViewCart.Font = new System.Drawing.Font("MS Shell Dlg", 12F ,System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
		this.btnViewCart.Location = new System.Drawing.Point(544, 376);
		this.btnViewCart.Size = new System.Drawing.Size(120, 32);
		this.btnViewCart.TabIndex = 2;
		this.btnViewCart.Text = "View Cart";
		this.btnViewCart.Click += new System.EventHandler(this.btnViewCart_click);
		// 
		// label1
		// 
		this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 40F, System.Drawing.FontStyle.Italic, GraphicsUnit.Point);
		this.label1.ForeColor = System.Drawing.Color.DarkGray;
		this.label1.Location = new System.Drawing.Point(8, 8);
		this.label1.Size = new System.Drawing.Size(648, 75);
		this.label1.TabIndex = 3;
		this.label1.TabStop = false;
		this.label1.Text = "Island Book Sales";
		this.label1.AutoSize = true;
		this.label1.TextAlign = SupportClass.MapTextAlign(System.Windows.Forms.HorizontalAlignment.Center);
		// 
		// Controls for Form1
		//
		this.Controls.AddRange(new System.Windows.Forms.Control[] { this.label1,
																	  this.btnViewCart,
																	  this.btnAdd,
																	  this.listBox1});
		this.ResumeLayout(false);
	}
	
	[STAThread]
	public static void Main(String[] args)
	{
		// STAThread is required by Windows Forms; Run returns when the store window closes.
		Application.Run(new Form1());
	}
}
