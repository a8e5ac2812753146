namespace TigerSwLoadUtils.UserControls
{
    partial class IEDModeView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.radioButtonBootloader = new System.Windows.Forms.RadioButton();
            this.radioButtonApplication = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // radioButtonBootloader
            // 
            this.radioButtonBootloader.AutoSize = true;
            this.radioButtonBootloader.Checked = true;
            this.radioButtonBootloader.Location = new System.Drawing.Point(3, 3);
            this.radioButtonBootloader.Name = "radioButtonBootloader";
            this.radioButtonBootloader.Size = new System.Drawing.Size(76, 17);
            this.radioButtonBootloader.TabIndex = 1;
            this.radioButtonBootloader.TabStop = true;
            this.radioButtonBootloader.Text = "Bootloader";
            this.radioButtonBootloader.UseVisualStyleBackColor = true;
            // 
            // radioButtonApplication
            // 
            this.radioButtonApplication.AutoSize = true;
            this.radioButtonApplication.Location = new System.Drawing.Point(3, 26);
            this.radioButtonApplication.Name = "radioButtonApplication";
            this.radioButtonApplication.Size = new System.Drawing.Size(77, 17);
            this.radioButtonApplication.TabIndex = 2;
            this.radioButtonApplication.Text = "Application";
            this.radioButtonApplication.UseVisualStyleBackColor = true;
            // 
            // IEDModeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioButtonApplication);
            this.Controls.Add(this.radioButtonBootloader);
            this.Name = "IEDModeView";
            this.Size = new System.Drawing.Size(84, 50);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RadioButton radioButtonBootloader;
        private System.Windows.Forms.RadioButton radioButtonApplication;
    }
}
