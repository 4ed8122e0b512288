using System.Drawing;
using System.Windows.Forms;

namespace DorsaTro.Internationalization.Resources
{
    /// <summary>
    /// Asks for the two groups and the comment that a new dictionary entry is filed under for the
    /// translators.
    /// </summary>
    public class GroupAssigner : Form
    {
        private readonly TextBox _group1Txt = new TextBox();
        private readonly TextBox _group2Txt = new TextBox();
        private readonly TextBox _commentTxt = new TextBox();

        /// <param name="text">The text of the new entry, shown for reference.</param>
        public GroupAssigner(string text)
        {
            Text = "Assign Groups";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 190);

            Label valueLbl = new Label();
            valueLbl.AutoEllipsis = true;
            valueLbl.Location = new Point(12, 12);
            valueLbl.Size = new Size(376, 20);
            valueLbl.Text = text;
            valueLbl.UseMnemonic = false;
            Controls.Add(valueLbl);

            AddField("Group 1", _group1Txt, 40);
            AddField("Group 2", _group2Txt, 70);
            AddField("Comment", _commentTxt, 100);

            Button okBtn = new Button();
            okBtn.Text = "OK";
            okBtn.DialogResult = DialogResult.OK;
            okBtn.Location = new Point(232, 150);
            okBtn.Size = new Size(75, 23);
            Controls.Add(okBtn);

            Button cancelBtn = new Button();
            cancelBtn.Text = "Cancel";
            cancelBtn.DialogResult = DialogResult.Cancel;
            cancelBtn.Location = new Point(313, 150);
            cancelBtn.Size = new Size(75, 23);
            Controls.Add(cancelBtn);

            AcceptButton = okBtn;
            CancelButton = cancelBtn;
        }

        public string Group1
        {
            get { return _group1Txt.Text; }
        }

        public string Group2
        {
            get { return _group2Txt.Text; }
        }

        public string Comment
        {
            get { return _commentTxt.Text; }
        }

        private void AddField(string caption, TextBox textBox, int top)
        {
            Label label = new Label();
            label.Text = caption;
            label.Location = new Point(12, top + 3);
            label.Size = new Size(80, 20);
            Controls.Add(label);

            textBox.Location = new Point(98, top);
            textBox.Size = new Size(290, 21);
            Controls.Add(textBox);
        }
    }
}
