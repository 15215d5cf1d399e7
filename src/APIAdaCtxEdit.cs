/*
 * The caller sets APIAdapterContext before showing the dialog, Load copies it into the text box,
 * and only the OK handler copies the box back, so the caller reads the field after the dialog
 * closes.
 */
namespace SelsaRo.AIF.MOM.MOMProtocol
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Edits the adapter context, the &lt;category name="APIAdapterContext"&gt; XML of the protocol
    /// parameters. OK keeps the edit in APIAdapterContext; Cancel leaves it as it was.
    /// </summary>
    public class APIAdaCtxEdit : Form
    {
        public string APIAdapterContext = "";
        private Button butCancel;
        private Button butOk;
        private TextBox txtContext;

        public APIAdaCtxEdit()
        {
            this.InitializeComponent();
        }

        private void APIAdaCtxEdit_Load(object sender, EventArgs e)
        {
            this.txtContext.Text = this.APIAdapterContext;
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            // The text is kept as typed, with no XML check, so malformed or empty text is
            // accepted.
            this.APIAdapterContext = this.txtContext.Text;
            base.Close();
        }

        private void InitializeComponent()
        {
            this.txtContext = new System.Windows.Forms.TextBox();
            this.butOk = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            base.SuspendLayout();
            this.txtContext.Location = new System.Drawing.Point(12, 12);
            this.txtContext.Multiline = true;
            this.txtContext.Name = "txtContext";
            this.txtContext.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtContext.Size = new System.Drawing.Size(0x1d0, 0xc8);
            this.txtContext.TabIndex = 0;
            this.butOk.Location = new System.Drawing.Point(0x14b, 0xe2);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(0x3a, 0x19);
            this.butOk.TabIndex = 1;
            this.butOk.Text = "确定";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(0x1a2, 0xe2);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(0x39, 0x19);
            this.butCancel.TabIndex = 2;
            this.butCancel.Text = "取消";
            base.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            base.ClientSize = new System.Drawing.Size(0x1e7, 0x107);
            base.Controls.Add(this.txtContext);
            base.Controls.Add(this.butOk);
            base.Controls.Add(this.butCancel);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            base.Name = "APIAdaCtxEdit";
            base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "适配器上下文定义";
            base.Load += new System.EventHandler(this.APIAdaCtxEdit_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
