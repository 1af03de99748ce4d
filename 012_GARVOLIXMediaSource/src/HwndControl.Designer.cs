using System.ComponentModel;
using System.Drawing;

namespace GARVOLIX.MediaSource
{
    partial class HwndControl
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

        private void InitializeComponent()
        {
            this.autoHideLabel1 = new GARVOLIX.MediaSource.AutoHideLabel();
            this.SuspendLayout();
            // 
            // autoHideLabel1
            // 
            this.autoHideLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.autoHideLabel1.AutoHideInterval = 300;
            this.autoHideLabel1.AutoSize = true;
            this.autoHideLabel1.BackColor = System.Drawing.Color.Black;
            this.autoHideLabel1.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.autoHideLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(254)))), ((int)(((byte)(192)))));
            this.autoHideLabel1.Location = new System.Drawing.Point(232, 84);
            this.autoHideLabel1.Margin = new System.Windows.Forms.Padding(5);
            this.autoHideLabel1.MaximumSize = new System.Drawing.Size(100, 19);
            this.autoHideLabel1.MinimumSize = new System.Drawing.Size(100, 19);
            this.autoHideLabel1.Name = "autoHideLabel1";
            this.autoHideLabel1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.autoHideLabel1.Size = new System.Drawing.Size(100, 19);
            this.autoHideLabel1.TabIndex = 2;
            this.autoHideLabel1.Visible = false;
            // 
            // HwndControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.autoHideLabel1);
            this.Name = "HwndControl";
            this.Size = new System.Drawing.Size(387, 151);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private GARVOLIX.MediaSource.AutoHideLabel autoHideLabel1;
    }
}
