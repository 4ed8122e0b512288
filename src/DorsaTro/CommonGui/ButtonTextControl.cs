/*
 * A text box with a "..." button to its right; the text box starts read-only. Clicking the button
 * raises ButtonClick and passes the inner text box, so the handler can read and rewrite its text
 * directly. Text, ReadOnly and ButtonVisible pass straight through to the child controls.
 */
#region includes
using System.Windows.Forms;
using DorsaTro.Internationalization;
#endregion

namespace DorsaTro.CommonGui
{
	public class ButtonTextControl : UserControl
	{
		#region events
		public delegate void ButtonClickedEventHandler(DorsaTro.PELRETOInfragisticsControls.PELRETOUltraTextEditor textBox);
		public event ButtonClickedEventHandler ButtonClick;
		#endregion

		public ButtonTextControl()
		{
			InitializeComponent();
		}

		#region private event handlers
		private void buttonControl_Click(object sender, System.EventArgs e)
		{
			// With no subscribers a click does nothing.
			if (ButtonClick != null)
				ButtonClick(this.textBox);
		}
		#endregion

		#region public properties
		/// <summary>
		/// Declared without override, so code that holds this object as a plain Control reads the
		/// UserControl's own Text, not the text box's.
		/// </summary>
		public string Text
		{
			get
			{
				return this.textBox.Text;
			}
			set
			{
				this.textBox.Text = value;
			}
		}

		public bool ButtonVisible
		{
			get
			{
				return this.buttonControl.Visible;
			}
			set
			{
				this.buttonControl.Visible = value;
			}
		}

		public bool ReadOnly
		{
			get
			{
				return this.textBox.ReadOnly;
			}
			set
			{
				this.textBox.ReadOnly = value;
			}
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraTextEditor textBox;
		private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton buttonControl;

		/// <summary>
		/// Disposes the designer container, then lets the base dispose the child controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBox = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraTextEditor();
			this.buttonControl = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
			((System.ComponentModel.ISupportInitialize)(this.textBox)).BeginInit();
			this.SuspendLayout();
			// 
			// textBox
			// 
			this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.textBox.Location = new System.Drawing.Point(1, 1);
			this.textBox.Margin = new System.Windows.Forms.Padding(0);
			this.textBox.Name = "textBox";
            this.textBox.ReadOnly = true;
			this.textBox.Size = new System.Drawing.Size(255, 21);
			this.textBox.TabIndex = 0;
			// 
			// buttonControl
			// 
			this.buttonControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonControl.Location = new System.Drawing.Point(262, 1);
			this.buttonControl.Margin = new System.Windows.Forms.Padding(0);
			this.buttonControl.Name = "buttonControl";
			this.buttonControl.Size = new System.Drawing.Size(25, 23);
			this.buttonControl.TabIndex = 1;
			this.buttonControl.Text = "...";
			this.buttonControl.Click += new System.EventHandler(this.buttonControl_Click);
            // 
            // Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonControl);
            this.Controls.Add(this.textBox);
            this.Name = "ButtonTextControl";
            this.Size = new System.Drawing.Size(290, 25);
            ((System.ComponentModel.ISupportInitialize)(this.textBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
		#endregion
	}
}
