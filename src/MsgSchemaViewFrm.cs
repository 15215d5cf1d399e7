/*
 * The caller sets the three public fields before showing the form and Load copies them into the
 * title and text box; no code copies the box back, so sMsgSchema keeps its text even when editing
 * is allowed.
 */
namespace SelsaRo.AIF.MOM.MOMProtocol
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Shows sMsgSchema with sCaption as the title, read-only when bReadOnly.
    /// </summary>
    public class MsgSchemaViewFrm : Form
    {
        public bool bReadOnly;
        public string sCaption = "";
        public string sMsgSchema = "";
        private Button butClose;
        private TextBox txtMsgSchema;

        public MsgSchemaViewFrm()
        {
            this.InitializeComponent();
        }

        private void MsgSchemaViewFrm_Load(object sender, EventArgs e)
        {
            this.Text = this.sCaption;
            this.txtMsgSchema.Text = this.sMsgSchema;
            this.txtMsgSchema.ReadOnly = this.bReadOnly;
        }

        private void InitializeComponent()
        {
            this.txtMsgSchema = new System.Windows.Forms.TextBox();
            this.butClose = new System.Windows.Forms.Button();
            base.SuspendLayout();
            this.txtMsgSchema.Location = new System.Drawing.Point(12, 12);
            this.txtMsgSchema.Multiline = true;
            this.txtMsgSchema.Name = "txtMsgSchema";
            this.txtMsgSchema.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtMsgSchema.WordWrap = false;
            this.txtMsgSchema.Size = new System.Drawing.Size(0x1d0, 0x150);
            this.txtMsgSchema.TabIndex = 0;
            this.butClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butClose.Location = new System.Drawing.Point(0x1a2, 0x16a);
            this.butClose.Name = "butClose";
            this.butClose.Size = new System.Drawing.Size(0x39, 0x19);
            this.butClose.TabIndex = 1;
            this.butClose.Text = "关闭";
            base.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            base.ClientSize = new System.Drawing.Size(0x1e7, 0x18f);
            base.Controls.Add(this.txtMsgSchema);
            base.Controls.Add(this.butClose);
            base.Name = "MsgSchemaViewFrm";
            base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            base.Load += new System.EventHandler(this.MsgSchemaViewFrm_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
