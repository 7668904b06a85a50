using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    /// <summary>
    /// Shows the counter card's valve close delay, envelope, feeder speed and valve state as the
    /// caller fills them in; Refresh reads them from the card again. A tap on the delay edits it
    /// behind the authorized code, and OK hands it back in delayTime.
    /// </summary>
    public class CounterState : Form
    {
        private Label lblDelay;
        private Label lblEnvelope;
        private Label lblSpeed;
        private Label lblValve;
        private Label lblnDelay;
        private Label lblnEnvelope;
        private Label lblnSpeed;
        private Label lblnValve;
        private Button btRefresh;
        private Button btOk;
        private Button btCancel;
        private cropData spData;
        private CounterCard mySerialCom;

        public string delayTime;
        public string envelopeState;
        public string turntableSpeed;
        public string valveState;
        public bool iFlag;
        private System.ComponentModel.Container components = null;

        public CounterState(cropData p, CounterCard card)
        {
            InitializeComponent();
            spData = p;
            mySerialCom = card;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void showState()
        {
            lblnDelay.Text = delayTime;
            lblnEnvelope.Text = envelopeState;
            lblnSpeed.Text = turntableSpeed;
            lblnValve.Text = valveState;
        }

        private void InitializeComponent()
        {
            this.lblDelay = new System.Windows.Forms.Label();
            this.lblEnvelope = new System.Windows.Forms.Label();
            this.lblSpeed = new System.Windows.Forms.Label();
            this.lblValve = new System.Windows.Forms.Label();
            this.lblnDelay = new System.Windows.Forms.Label();
            this.lblnEnvelope = new System.Windows.Forms.Label();
            this.lblnSpeed = new System.Windows.Forms.Label();
            this.lblnValve = new System.Windows.Forms.Label();
            this.btRefresh = new System.Windows.Forms.Button();
            this.btOk = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblDelay.AutoSize = true;
            this.lblDelay.Location = new System.Drawing.Point(30, 40);
            this.lblDelay.Name = "lblDelay";
            this.lblDelay.TabIndex = 0;
            this.lblDelay.Text = "Valve close delay (ms):";
            this.lblEnvelope.AutoSize = true;
            this.lblEnvelope.Location = new System.Drawing.Point(30, 110);
            this.lblEnvelope.Name = "lblEnvelope";
            this.lblEnvelope.TabIndex = 1;
            this.lblEnvelope.Text = "Envelope:";
            this.lblSpeed.AutoSize = true;
            this.lblSpeed.Location = new System.Drawing.Point(30, 180);
            this.lblSpeed.Name = "lblSpeed";
            this.lblSpeed.TabIndex = 2;
            this.lblSpeed.Text = "Feeder speed:";
            this.lblValve.AutoSize = true;
            this.lblValve.Location = new System.Drawing.Point(30, 250);
            this.lblValve.Name = "lblValve";
            this.lblValve.TabIndex = 3;
            this.lblValve.Text = "Valve:";
            this.lblnDelay.BackColor = System.Drawing.SystemColors.Highlight;
            this.lblnDelay.Location = new System.Drawing.Point(340, 32);
            this.lblnDelay.Name = "lblnDelay";
            this.lblnDelay.Size = new System.Drawing.Size(160, 45);
            this.lblnDelay.TabIndex = 4;
            this.lblnDelay.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblnDelay.Click += new System.EventHandler(this.lblnDelay_Click);
            this.lblnEnvelope.Location = new System.Drawing.Point(340, 102);
            this.lblnEnvelope.Name = "lblnEnvelope";
            this.lblnEnvelope.Size = new System.Drawing.Size(160, 45);
            this.lblnEnvelope.TabIndex = 5;
            this.lblnEnvelope.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblnSpeed.Location = new System.Drawing.Point(340, 172);
            this.lblnSpeed.Name = "lblnSpeed";
            this.lblnSpeed.Size = new System.Drawing.Size(160, 45);
            this.lblnSpeed.TabIndex = 6;
            this.lblnSpeed.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblnValve.Location = new System.Drawing.Point(340, 242);
            this.lblnValve.Name = "lblnValve";
            this.lblnValve.Size = new System.Drawing.Size(160, 45);
            this.lblnValve.TabIndex = 7;
            this.lblnValve.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btRefresh.Location = new System.Drawing.Point(30, 330);
            this.btRefresh.Name = "btRefresh";
            this.btRefresh.Size = new System.Drawing.Size(150, 60);
            this.btRefresh.TabIndex = 8;
            this.btRefresh.Text = "Refresh";
            this.btRefresh.UseVisualStyleBackColor = true;
            this.btRefresh.Click += new System.EventHandler(this.btRefresh_Click);
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.Location = new System.Drawing.Point(200, 330);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(150, 60);
            this.btOk.TabIndex = 9;
            this.btOk.Text = "OK";
            this.btOk.UseVisualStyleBackColor = true;
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(370, 330);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(150, 60);
            this.btCancel.TabIndex = 10;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.AcceptButton = this.btOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(550, 420);
            this.ControlBox = false;
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.btRefresh);
            this.Controls.Add(this.lblnValve);
            this.Controls.Add(this.lblnSpeed);
            this.Controls.Add(this.lblnEnvelope);
            this.Controls.Add(this.lblnDelay);
            this.Controls.Add(this.lblValve);
            this.Controls.Add(this.lblSpeed);
            this.Controls.Add(this.lblEnvelope);
            this.Controls.Add(this.lblDelay);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CounterState";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Counter State";
            this.Load += new System.EventHandler(this.CounterState_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void CounterState_Load(object sender, EventArgs e)
        {
            showState();
        }

        private void btRefresh_Click(object sender, EventArgs e)
        {
            delayTime = mySerialCom.GetCloseDelay().ToString();
            // The envelope sensor reads 1 when there is no envelope.
            envelopeState = (mySerialCom.GetEnvelopeSensorState() == 1) ? "Empty" : "Closed";
            turntableSpeed = mySerialCom.GetSpeed().ToString();
            valveState = (mySerialCom.ValveState == EvlopeValve.CLOSED) ? "Closed" : "Opened";
            showState();
        }

        private void lblnDelay_Click(object sender, EventArgs e)
        {
            if (!spData.askAutho())
            {
                return;
            }
            DigitkeyBoard1 digitkeyBoard = new DigitkeyBoard1();
            digitkeyBoard.labelENTRY.Text = lblDelay.Text;
            digitkeyBoard.iupLimit = 1000;
            digitkeyBoard.ilowLimit = 10;
            digitkeyBoard.textBoxNum = delayTime;
            if (digitkeyBoard.ShowDialog(this) == DialogResult.OK)
            {
                delayTime = digitkeyBoard.textBoxNum;
                lblnDelay.Text = delayTime;
            }
            digitkeyBoard.Dispose();
        }
    }
}
