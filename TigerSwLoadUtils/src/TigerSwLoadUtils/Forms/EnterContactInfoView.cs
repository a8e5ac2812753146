/*
 * Builds a fixed-size modal dialog entirely in code, with an information label on top, name and
 * email text boxes, and OK and Cancel buttons. Both text boxes share one TextChanged handler that
 * decides again on each edit whether OK may be pressed. The entries are read, trimmed, through
 * ContactName and ContactEmail.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TigerSwLoadUtils.Forms
{
    /// <summary>
    /// Asks for a contact's name and email address, with an explaining text above them. OK is
    /// enabled once both are filled in.
    /// </summary>
    public class EnterContactInfoView : Form
    {
        private Label labelInfo = new Label();
        private Label labelName = new Label();
        private Label labelEmail = new Label();
        private TextBox textBoxName = new TextBox();
        private TextBox textBoxEmail = new TextBox();
        private Button buttonOK = new Button();
        private Button buttonCancel = new Button();

        public EnterContactInfoView(string caption, string info)
        {
            this.Text = caption;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(520, 230);

            this.labelInfo.Text = info;
            this.labelInfo.SetBounds(12, 12, 496, 90);
            this.labelName.Text = "Name:";
            this.labelName.SetBounds(12, 110, 80, 20);
            this.textBoxName.SetBounds(100, 108, 408, 20);
            this.labelEmail.Text = "Email:";
            this.labelEmail.SetBounds(12, 140, 80, 20);
            this.textBoxEmail.SetBounds(100, 138, 408, 20);

            this.buttonOK.Text = "OK";
            // Setting DialogResult on the buttons lets ShowDialog close the form and return OK or
            // Cancel without click handlers.
            this.buttonOK.DialogResult = DialogResult.OK;
            // Starts disabled because both boxes are empty when the form is built;
            // textBox_TextChanged is the only code that enables it.
            this.buttonOK.Enabled = false;
            this.buttonOK.SetBounds(352, 190, 75, 25);
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.SetBounds(433, 190, 75, 25);

            this.textBoxName.TextChanged += new EventHandler(this.textBox_TextChanged);
            this.textBoxEmail.TextChanged += new EventHandler(this.textBox_TextChanged);

            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.Controls.AddRange(new Control[] { this.labelInfo, this.labelName, this.textBoxName,
                this.labelEmail, this.textBoxEmail, this.buttonOK, this.buttonCancel });
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            // Trimming means text made only of spaces keeps OK disabled; for example, name "  "
            // with email "a@b" gives false.
            this.buttonOK.Enabled = this.textBoxName.Text.Trim().Length > 0 && this.textBoxEmail.Text.Trim().Length > 0;
        }

        public string ContactName
        {
            // Returns the trimmed text, the same test that enabled OK, so a name read after OK was
            // clicked is never empty.
            get { return this.textBoxName.Text.Trim(); }
        }

        public string ContactEmail
        {
            get { return this.textBoxEmail.Text.Trim(); }
        }
    }
}
