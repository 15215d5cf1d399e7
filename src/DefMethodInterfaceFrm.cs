/*
 * The public fields are read only in Load, so they must be set before the dialog is shown;
 * afterwards the caller reads Succeeded and sESBSDL, which keep their earlier values after Cancel
 * or any close without a successful OK.
 */
namespace SelsaRo.AIF.MOM.MOMProtocol
{
    using System;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Edits the interface description of one method. With IsAppend it starts a new description for
    /// sMethodName; otherwise it edits sESBSDL. OK keeps the text in sESBSDL and sets Succeeded only
    /// when the text is well-formed XML.
    /// </summary>
    public class DefMethodInterfaceFrm : Form
    {
        public bool IsAppend;
        /// <summary>
        /// Set by the caller; the editor does not depend on it.
        /// </summary>
        public bool IsVB;
        public bool Succeeded;
        public string sESBSDL = "";
        public string sMethodName = "";
        private Button butCancel;
        private Button butOk;
        private TextBox txtESBSDL;

        public DefMethodInterfaceFrm()
        {
            this.InitializeComponent();
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Only well-formedness is checked, so text without any operation element still
                // passes.
                new XmlDocument().LoadXml(this.txtESBSDL.Text);
            }
            catch (XmlException exception)
            {
                MessageBox.Show("接口定义不是有效的XML:" + exception.Message);
                // Returning without Close keeps the dialog open so the text can be corrected.
                return;
            }
            this.sESBSDL = this.txtESBSDL.Text;
            this.Succeeded = true;
            base.Close();
        }

        private void DefMethodInterfaceFrm_Load(object sender, EventArgs e)
        {
            // With IsAppend set, any sESBSDL passed in is not shown; the box starts from the
            // template for sMethodName.
            if (this.IsAppend)
            {
                // A new description: the operation with an empty parameter list and its retval entry.
                this.txtESBSDL.Text = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><serviceInterface><operation name=\"" + this.sMethodName + "\" ><parameters><parameter type=\"System.Void\" direction=\"retval\" byRef=\"false\" uapMetaType=\"\" uapMetaID=\"\" isBoHead=\"false\" isBoBody=\"false\" /></parameters></operation></serviceInterface>";
            }
            else
            {
                this.txtESBSDL.Text = this.sESBSDL;
            }
        }

        private void InitializeComponent()
        {
            this.txtESBSDL = new System.Windows.Forms.TextBox();
            this.butOk = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            base.SuspendLayout();
            this.txtESBSDL.Location = new System.Drawing.Point(12, 12);
            this.txtESBSDL.Multiline = true;
            this.txtESBSDL.Name = "txtESBSDL";
            this.txtESBSDL.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtESBSDL.Size = new System.Drawing.Size(0x1d0, 0x150);
            this.txtESBSDL.TabIndex = 0;
            this.butOk.Location = new System.Drawing.Point(0x14b, 0x16a);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(0x3a, 0x19);
            this.butOk.TabIndex = 1;
            this.butOk.Text = "确定";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(0x1a2, 0x16a);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(0x39, 0x19);
            this.butCancel.TabIndex = 2;
            this.butCancel.Text = "取消";
            base.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            base.ClientSize = new System.Drawing.Size(0x1e7, 0x18f);
            base.Controls.Add(this.txtESBSDL);
            base.Controls.Add(this.butOk);
            base.Controls.Add(this.butCancel);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            base.Name = "DefMethodInterfaceFrm";
            base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "方法接口定义";
            base.Load += new System.EventHandler(this.DefMethodInterfaceFrm_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
