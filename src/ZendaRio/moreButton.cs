/*
 * Offers extra actions while counting and reports the choice back through public fields. Before
 * showing the form, the caller sets valueZer and calls setPara and valveState. Load copies
 * valueZer into the count label, the Zero and Valve buttons talk to the CounterCard given to
 * setPara, and btValve has no text until valveState labels it. End Session and End & Log Out both
 * set iFlag and close with OK; Back closes with Cancel, leaving both flags false.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    /// <summary>
    /// More actions during a session: zero the count (valueZer), open or close the valve through
    /// the counter card, and end the session (iFlag), either logging out or staying logged in
    /// (iLogFlag). Mode 49 (a batch being counted) cannot zero the count.
    /// </summary>
    public class moreButton : Form
    {
        private Label lblCount;
        private Label lblnCount;
        private Button btZero;
        private Button btValve;
        private Button btEnd;
        private Button btLogout;
        private Button btBack;
        private CounterCard mySerialCom;

        public string valueZer;
        public bool iFlag;
        public bool iLogFlag;
        private System.ComponentModel.Container components = null;

        public moreButton(cropData p)
        {
            InitializeComponent();
            iFlag = false;
            iLogFlag = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void setPara(CounterCard card, int mode)
        {
            mySerialCom = card;
            btZero.Enabled = (mode != 49);
        }

        public void valveState(int state)
        {
            // The button names the action, so a closed valve reads Open Valve.
            btValve.Text = (state == EvlopeValve.CLOSED) ? "Open Valve" : "Close Valve";
        }

        private void InitializeComponent()
        {
            this.lblCount = new System.Windows.Forms.Label();
            this.lblnCount = new System.Windows.Forms.Label();
            this.btZero = new System.Windows.Forms.Button();
            this.btValve = new System.Windows.Forms.Button();
            this.btEnd = new System.Windows.Forms.Button();
            this.btLogout = new System.Windows.Forms.Button();
            this.btBack = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblCount.AutoSize = true;
            this.lblCount.Location = new System.Drawing.Point(40, 40);
            this.lblCount.Name = "lblCount";
            this.lblCount.TabIndex = 0;
            this.lblCount.Text = "Count:";
            this.lblnCount.Location = new System.Drawing.Point(160, 32);
            this.lblnCount.Name = "lblnCount";
            this.lblnCount.Size = new System.Drawing.Size(200, 45);
            this.lblnCount.TabIndex = 1;
            this.lblnCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btZero.Location = new System.Drawing.Point(40, 110);
            this.btZero.Name = "btZero";
            this.btZero.Size = new System.Drawing.Size(200, 70);
            this.btZero.TabIndex = 2;
            this.btZero.Text = "Zero Count";
            this.btZero.UseVisualStyleBackColor = true;
            this.btZero.Click += new System.EventHandler(this.btZero_Click);
            this.btValve.Location = new System.Drawing.Point(280, 110);
            this.btValve.Name = "btValve";
            this.btValve.Size = new System.Drawing.Size(200, 70);
            this.btValve.TabIndex = 3;
            this.btValve.UseVisualStyleBackColor = true;
            this.btValve.Click += new System.EventHandler(this.btValve_Click);
            this.btEnd.Location = new System.Drawing.Point(40, 210);
            this.btEnd.Name = "btEnd";
            this.btEnd.Size = new System.Drawing.Size(200, 70);
            this.btEnd.TabIndex = 4;
            this.btEnd.Text = "End Session";
            this.btEnd.UseVisualStyleBackColor = true;
            this.btEnd.Click += new System.EventHandler(this.btEnd_Click);
            this.btLogout.Location = new System.Drawing.Point(280, 210);
            this.btLogout.Name = "btLogout";
            this.btLogout.Size = new System.Drawing.Size(200, 70);
            this.btLogout.TabIndex = 5;
            this.btLogout.Text = "End && Log Out";
            this.btLogout.UseVisualStyleBackColor = true;
            this.btLogout.Click += new System.EventHandler(this.btLogout_Click);
            this.btBack.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btBack.Location = new System.Drawing.Point(160, 310);
            this.btBack.Name = "btBack";
            this.btBack.Size = new System.Drawing.Size(200, 70);
            this.btBack.TabIndex = 6;
            this.btBack.Text = "Back";
            this.btBack.UseVisualStyleBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btBack;
            this.ClientSize = new System.Drawing.Size(520, 410);
            this.ControlBox = false;
            this.Controls.Add(this.btBack);
            this.Controls.Add(this.btLogout);
            this.Controls.Add(this.btEnd);
            this.Controls.Add(this.btValve);
            this.Controls.Add(this.btZero);
            this.Controls.Add(this.lblnCount);
            this.Controls.Add(this.lblCount);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "moreButton";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "More";
            this.Load += new System.EventHandler(this.moreButton_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void moreButton_Load(object sender, EventArgs e)
        {
            lblnCount.Text = valueZer;
        }

        private void btZero_Click(object sender, EventArgs e)
        {
            // The shown count and valueZer change only when the card accepts the new count.
            if (mySerialCom.SetCount(0))
            {
                valueZer = "0";
                lblnCount.Text = valueZer;
            }
        }

        private void btValve_Click(object sender, EventArgs e)
        {
            if (mySerialCom.ValveState == EvlopeValve.CLOSED)
            {
                mySerialCom.OpenValve();
            }
            else
            {
                mySerialCom.CloseValve();
            }
            // The label follows the state read back from the card, not the one requested.
            valveState(mySerialCom.ValveState);
        }

        private void btEnd_Click(object sender, EventArgs e)
        {
            iFlag = true;
            // End Session sets iLogFlag true; End & Log Out below sets it false.
            iLogFlag = true;
            this.DialogResult = DialogResult.OK;
        }

        private void btLogout_Click(object sender, EventArgs e)
        {
            iFlag = true;
            iLogFlag = false;
            this.DialogResult = DialogResult.OK;
        }
    }
}
