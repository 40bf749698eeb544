namespace LEDShowCX.UserForms
{
    partial class EditTextForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.editRText1 = new EidtTextLibrary.EditRText();
            this.SuspendLayout();
            // 
            // editRText1
            // 
            this.editRText1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editRText1.ElemType = 0u;
            this.editRText1.Location = new System.Drawing.Point(0, 0);
            this.editRText1.Name = "editRText1";
            this.editRText1.Scattered = false;
            this.editRText1.Size = new System.Drawing.Size(742, 190);
            this.editRText1.TabIndex = 0;
            this.editRText1.FirstBmpChanged += new EidtTextLibrary.EditRText.BmpChangedEventHandler(this.editRText1_FirstBmpChanged);
            // 
            // EditTextForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(742, 190);
            this.Controls.Add(this.editRText1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditTextForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "EditText";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EditTextForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EditTextForm_FormClosed);
            this.ResumeLayout(false);
        }

        #endregion

        private EidtTextLibrary.EditRText editRText1;
    }
}
