/*
 * Runs the shopping cart as a second window whose list box receives titles from the store form.
 * Remove sends the selected title back into the store's list box through the Form1 reference.
 * Purchase only empties the list and confirms, and a user close just hides the window, so the same
 * instance keeps its items.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;

public class Cart : System.Windows.Forms.Form
{
	internal Form1 store;
	internal System.ComponentModel.Container components;
	internal System.Windows.Forms.ListBox listBox1;
	internal System.Windows.Forms.Button btnPurchase;
	internal System.Windows.Forms.Button btnRemove;
	private void InitBlock()
	{
		components = new System.ComponentModel.Container();
	}
	public Cart(Form1 store)
	{
		InitBlock();
		InitializeComponent();
		this.store = store;
		// Double-clicking a cart entry does the same as the Remove button.
		listBox1.DoubleClick += new System.EventHandler(this.btnRemove_click);
	}
	
	protected override void Dispose(bool disposing)
	{
		base.Dispose(true);
		if (disposing && components != null)
			components.Dispose();
	}

	protected override void OnFormClosing(FormClosingEventArgs e)
	{
		if (e.CloseReason == CloseReason.UserClosing)
		{
			// Cancelling and hiding keeps this instance alive so Form1 can show it again; closes
			// for other reasons, such as application exit, go ahead.
			e.Cancel = true;
			Hide();
		}
		base.OnFormClosing(e);
	}
	
	private void btnPurchase_click(object source, System.EventArgs e)
	{
		listBox1.Items.Clear();
		MessageBox.Show("Your order was processed successfully.", "Success!", MessageBoxButtons.OK);
	}
	
	private void btnRemove_click(object source, System.EventArgs e)
	{
		if (listBox1.Items.Count == 0)
		{
			MessageBox.Show("There are no items in your cart.", "Error!", MessageBoxButtons.OK);
		}
		else if (listBox1.SelectedItem == null)
		{
			MessageBox.Show("Please select an item to remove.", "Error!", MessageBoxButtons.OK);
		}
		else
		{
			int index = listBox1.SelectedIndex;
			System.String label = (System.String)listBox1.SelectedItem;
			
			// The store list is Sorted, so the returned title goes back to its alphabetical place.
			store.listBox1.Items.Add(label);

			listBox1.Items.Remove(label);

			// Keeps a selection near the removed row: with A, B, C and C at index 2 removed, the
			// count drops to 2, so index 1 (B) is selected; an emptied list gets no selection.
			if (index < listBox1.Items.Count)
				listBox1.SelectedIndex = index;
			else if (index > 0)
				listBox1.SelectedIndex = index - 1;
		}
	}
	
	private void InitializeComponent()
	{
		this.listBox1 = new System.Windows.Forms.ListBox();
		this.btnPurchase = new System.Windows.Forms.Button();
		this.btnRemove = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// Cart
		// 
		this.BackColor = System.Drawing.Color.FromArgb(255, 192, 128);
		this.ForeColor = System.Drawing.Color.DarkGray;
		this.Text = "Cart";
		this.AutoScaleBaseSize = new System.Drawing.Size(6, 16);
		this.ClientSize = new System.Drawing.Size(669, 341);
		this.listBox1.BackColor = System.Drawing.Color.FromArgb(255, 192, 128);
		this.listBox1.Font = new System.Drawing.Font("MS Shell Dlg", 12F ,System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
		this.listBox1.Location = new System.Drawing.Point(8, 8);
		this.listBox1.Size = new System.Drawing.Size(656, 277);
		this.listBox1.TabIndex = 0;
		this.listBox1.Text = "listBox1";
		this.listBox1.BorderStyle = BorderStyle.FixedSingle;
		this.listBox1.Sorted = true;
		this.listBox1.UseTabStops = true;
		// 
		// btnPurchase
		// 
		this.btnPurchase.Font = new System.Drawing.Font("MS Shell Dlg", 12F ,System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
		this.btnPurchase.Location = new System.Drawing.Point(400, 296);
		this.btnPurchase.Size = new System.Drawing.Size(120, 32);
		this.btnPurchase.TabIndex = 1;
		this.btnPurchase.Text = "Purchase";
		this.btnPurchase.Click += new System.EventHandler(this.btnPurchase_click);
		// 
		// btnRemove
		// 
		this.btnRemove.Font = new System.Drawing.Font("MS Shell Dlg", 12F ,System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
		this.btnRemove.Location = new System.Drawing.Point(536, 296);
		this.btnRemove.Size = new System.Drawing.Size(120, 32);
		this.btnRemove.TabIndex = 2;
		this.btnRemove.Text = "Remove";
		this.btnRemove.Click += new System.EventHandler(this.btnRemove_click);
		// 
		// Controls for Cart
		// 
		this.Controls.AddRange(new System.Windows.Forms.Control[] {this.btnRemove,
																	  this.btnPurchase,
																	  this.listBox1});
		this.ResumeLayout(false);
	}
	
}
