/*
 * Lets the operator review a crop's high feed speed, low feed speed and sensitivity before
 * counting, and change them once authorized. setCropPara must run before the form is shown: it
 * keeps the cropData used for the authorization check and loads the three public values and their
 * labels. Each accepted edit copies all three labels back into the public fields, which the caller
 * reads after OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    /// <summary>
    /// Shows the chosen crop's feed speeds and sensitivity; a tap on a value opens the keypad
    /// behind the authorized code. OK keeps the values in FeedValue_h, FeedValue_l and SenValue;
    /// Cancel goes back to the crop list.
    /// </summary>
    public class TOTATLIZEDIAL1 : Form
    {
        private Label lblCrop;
        private Label lblFeedSpeedh;
        private Label lblFeedSpeedl;
        private Label lblSensitivity;
        private Label lblnFeedSpeedh;
        private Label lblnFeedSpeedl;
        private Label lblnSen;
        private Button btOk;
        private Button btCancel;
        private cropData spData;

        public string FeedValue_h;
        public string FeedValue_l;
        public string SenValue;
        private System.ComponentModel.Container components = null;

        public TOTATLIZEDIAL1()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void setCropPara(cropData p, int mode)
        {
            spData = p;
            // Mode 0 titles the dialog Totalize Count; any other value gives Batch Count.
            this.Text = (mode == 0) ? "Totalize Count" : "Batch Count";
            lblCrop.Text = "Crop: " + p.Cropname;
            FeedValue_h = p.feedSpeed_h;
            // The stored low speed in p is not read; it is always derived from the high one.
            FeedValue_l = lowSpeed(FeedValue_h);
            SenValue = p.Sensi;
            lblnFeedSpeedh.Text = FeedValue_h;
            lblnFeedSpeedl.Text = FeedValue_l;
            lblnSen.Text = SenValue;
        }

        // The low speed is 8 up to a high speed of 20, else a third of it, as the counting code sets it.
        private string lowSpeed(string high)
        {
            int highSpeed = int.Parse(high);
            if (highSpeed <= 20)
                return "8";
            // Integer division: 60 gives 20 and 25 gives 8; high must be integer text or int.Parse
            // throws.
            return (highSpeed / 3).ToString();
        }

        private void InitializeComponent()
        {
            this.lblCrop = new System.Windows.Forms.Label();
            this.lblFeedSpeedh = new System.Windows.Forms.Label();
            this.lblFeedSpeedl = new System.Windows.Forms.Label();
            this.lblSensitivity = new System.Windows.Forms.Label();
            this.lblnFeedSpeedh = new System.Windows.Forms.Label();
            this.lblnFeedSpeedl = new System.Windows.Forms.Label();
            this.lblnSen = new System.Windows.Forms.Label();
            this.btOk = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblCrop.AutoSize = true;
            this.lblCrop.Location = new System.Drawing.Point(30, 30);
            this.lblCrop.Name = "lblCrop";
            this.lblCrop.Size = new System.Drawing.Size(80, 29);
            this.lblCrop.TabIndex = 0;
            this.lblFeedSpeedh.AutoSize = true;
            this.lblFeedSpeedh.Location = new System.Drawing.Point(30, 100);
            this.lblFeedSpeedh.Name = "lblFeedSpeedh";
            this.lblFeedSpeedh.Size = new System.Drawing.Size(220, 29);
            this.lblFeedSpeedh.TabIndex = 1;
            this.lblFeedSpeedh.Text = "Feed Speed (high):";
            this.lblFeedSpeedl.AutoSize = true;
            this.lblFeedSpeedl.Location = new System.Drawing.Point(30, 170);
            this.lblFeedSpeedl.Name = "lblFeedSpeedl";
            this.lblFeedSpeedl.Size = new System.Drawing.Size(220, 29);
            this.lblFeedSpeedl.TabIndex = 2;
            this.lblFeedSpeedl.Text = "Feed Speed (low):";
            this.lblSensitivity.AutoSize = true;
            this.lblSensitivity.Location = new System.Drawing.Point(30, 240);
            this.lblSensitivity.Name = "lblSensitivity";
            this.lblSensitivity.Size = new System.Drawing.Size(145, 29);
            this.lblSensitivity.TabIndex = 3;
            this.lblSensitivity.Text = "Sensitivity:";
            this.lblnFeedSpeedh.BackColor = System.Drawing.SystemColors.Highlight;
            this.lblnFeedSpeedh.Location = new System.Drawing.Point(300, 92);
            this.lblnFeedSpeedh.Name = "lblnFeedSpeedh";
            this.lblnFeedSpeedh.Size = new System.Drawing.Size(140, 45);
            this.lblnFeedSpeedh.TabIndex = 4;
            this.lblnFeedSpeedh.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblnFeedSpeedh.Click += new System.EventHandler(this.lblnValue_Click);
            this.lblnFeedSpeedl.BackColor = System.Drawing.SystemColors.Highlight;
            this.lblnFeedSpeedl.Location = new System.Drawing.Point(300, 162);
            this.lblnFeedSpeedl.Name = "lblnFeedSpeedl";
            this.lblnFeedSpeedl.Size = new System.Drawing.Size(140, 45);
            this.lblnFeedSpeedl.TabIndex = 5;
            this.lblnFeedSpeedl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblnFeedSpeedl.Click += new System.EventHandler(this.lblnValue_Click);
            this.lblnSen.BackColor = System.Drawing.SystemColors.Highlight;
            this.lblnSen.Location = new System.Drawing.Point(300, 232);
            this.lblnSen.Name = "lblnSen";
            this.lblnSen.Size = new System.Drawing.Size(140, 45);
            this.lblnSen.TabIndex = 6;
            this.lblnSen.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblnSen.Click += new System.EventHandler(this.lblnValue_Click);
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.Location = new System.Drawing.Point(60, 320);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(150, 60);
            this.btOk.TabIndex = 7;
            this.btOk.Text = "OK";
            this.btOk.UseVisualStyleBackColor = true;
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(280, 320);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(150, 60);
            this.btCancel.TabIndex = 8;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.AcceptButton = this.btOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(490, 410);
            this.ControlBox = false;
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.lblnSen);
            this.Controls.Add(this.lblnFeedSpeedl);
            this.Controls.Add(this.lblnFeedSpeedh);
            this.Controls.Add(this.lblSensitivity);
            this.Controls.Add(this.lblFeedSpeedl);
            this.Controls.Add(this.lblFeedSpeedh);
            this.Controls.Add(this.lblCrop);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TOTATLIZEDIAL1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TOTATLIZEDIAL1";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void lblnValue_Click(object sender, EventArgs e)
        {
            Label lbl = (Label)sender;
            // Each tap first needs the operator code; a failed or cancelled check changes nothing.
            if (!spData.askAutho())
            {
                return;
            }
            DigitkeyBoard1 digitkeyBoard = new DigitkeyBoard1();
            digitkeyBoard.ilowLimit = 1;
            if (lbl == lblnFeedSpeedh)
            {
                digitkeyBoard.labelENTRY.Text = lblFeedSpeedh.Text;
                digitkeyBoard.iupLimit = 250;
            }
            else if (lbl == lblnFeedSpeedl)
            {
                digitkeyBoard.labelENTRY.Text = lblFeedSpeedl.Text;
                // The low speed may not exceed the current high speed, which FeedValue_h holds
                // because it is synced from the label after every edit.
                digitkeyBoard.iupLimit = int.Parse(FeedValue_h);
            }
            else
            {
                digitkeyBoard.labelENTRY.Text = lblSensitivity.Text;
                digitkeyBoard.iupLimit = 10;
            }
            digitkeyBoard.textBoxNum = lbl.Text;
            if (digitkeyBoard.ShowDialog(this) == DialogResult.OK)
            {
                lbl.Text = digitkeyBoard.textBoxNum;
                if (lbl == lblnFeedSpeedh)
                {
                    // A new high speed resets the low speed through lowSpeed, replacing any low
                    // value entered earlier.
                    lblnFeedSpeedl.Text = lowSpeed(lbl.Text);
                }
                FeedValue_h = lblnFeedSpeedh.Text;
                FeedValue_l = lblnFeedSpeedl.Text;
                SenValue = lblnSen.Text;
            }
            digitkeyBoard.Dispose();
        }
    }
}
