/*
 * Two dialogs: sampleready announces that a sample is ready and, when asked, takes a packet
 * barcode whose Enter key is checked against cropData, while Remote shows a message with a Cancel
 * button. setDia picks which controls are shown and sets bIDFlag, and ProcessCmdKey updates
 * bIDFlag after a scan; callers read the results through stateBar and iFlag_close. Each form wraps
 * its own methods in delegate fields so they can be called through those fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    public partial class sampleready : Form
    {
        public delegate void closeFormDelegate();
        public delegate void setSampleDelegate(string inf);
        public cropData cpData;
        public sampleready.closeFormDelegate Fclose;//提示后自动关闭窗口
        public sampleready.setSampleDelegate setInf;//设置输出信息委托
        /// <summary>
        /// Set when the form closes, so other code can poll whether the dialog is gone.
        /// </summary>
        public bool iFlag_close;
        /// <summary>
        /// True when no packet check is needed or the scanned ID matched; stateBar returns it.
        /// </summary>
        protected bool bIDFlag;
        /// <summary>
        /// Barcode mode handed to cropData.checkbarcodeFormat when Enter is pressed in tbPacket.
        /// </summary>
        public sbyte fMode;
        public sampleready(cropData cp)
        {
            InitializeComponent();
            this.cpData = cp;
            this.Fclose = new sampleready.closeFormDelegate(this.closeD);
            this.setInf = new sampleready.setSampleDelegate(this.setSampleInf);
            this.iFlag_close = false;
        }
        public void closeD()
        {
            this.Close();
        }
        public void setSampleInf(string inf)
        {
         
            this.lblOPTION.Text = "";
           
            this.lblOPTION.Text = inf;
          
        }
        public void setDia(string name ,sbyte fM)
        {
            // An empty name means no prompt and no check, so the ID counts as accepted.
            if (name == "")
            {
                this.lblOPTION.Visible = false;
                this.lblPacketCode.Visible = false;
                this.tbPacket.Visible = false;
                bIDFlag = true;
            }   
            else if(name=="Verify Packet Code !")
            {
                bIDFlag = false;
                this.lblOPTION.Visible = true;
                this.lblPacketCode.Visible = true;
                // Moves the label and box 30 pixels down from their current place, making room
                // under the message text.
                Point labelLocation = this.lblPacketCode.Location;
                this.lblPacketCode.Location = new Point(labelLocation.X, labelLocation.Y + 30);
                Point boxLocation = this.tbPacket.Location;
                this.tbPacket.Location = new Point(boxLocation.X, boxLocation.Y + 30);
                this.tbPacket.Visible = true;
                this.lblOPTION.Text = name;
               
            }
            else
            {
                this.lblOPTION.Visible = true;
                this.lblOPTION.Text = name;
                this.lblPacketCode.Visible = false;
                this.tbPacket.Visible = false;
            }
            this.fMode = fM;
            
           

        }
        public bool stateBar()
        {
            return this.bIDFlag;
        }
   
       
        private void sampleready_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.iFlag_close = true;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {//条码回车事件
            try
            {
                // Only Return sent to tbPacket is handled here; every other key goes to the base
                // handler.
                if (msg.HWnd == this.tbPacket.Handle)
                {
                    if (keyData == Keys.Return)//绑定前输入回车
                    {
                        // A bad format throws, which the catch turns into a Messageframe dialog
                        // and a false return.
                        if (!cpData.checkbarcodeFormat(this.fMode, 1, this.tbPacket.Text))
                        {

                            throw new Exception("BarCode format does not match !");
                        }
                        // With a valid format, the match is decided by comparing cpData.SourceID
                        // with PacketSID; a mismatch clears the box and keeps it focused for
                        // another scan.
                        if (cpData.SourceID == cpData.PacketSID)
                        {
                            bIDFlag = true;
                            this.lblPacketCode.Visible = false;
                            this.tbPacket.Visible = false;
                            this.lblOPTION.Visible = true;
                            this.lblOPTION.Text = "ID Ok,Discharge Sample!";
                        }
                        else
                        {
                            bIDFlag = false;
                            this.lblPacketCode.Visible = true;
                            this.tbPacket.Visible = true;
                            this.lblOPTION.Visible = true;
                            this.lblOPTION.Text = "ID: " + this.cpData.PacketID + " not match!";
                            this.tbPacket.Text = "";
                            this.tbPacket.Focus();
                        }
                        // Returning true marks the key as handled so the Enter goes no further.
                        return true;
                    }
                }
                return base.ProcessCmdKey(ref msg, keyData);

            }
            catch (Exception ee)
            {
                new Messageframe(ee.Message).ShowDialog();
            }
            return false;
        }
    }
    public partial class Remote : System.Windows.Forms.Form
    {
        public delegate void closeFormDelegate();
        public Remote.closeFormDelegate Fclose;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;
        private System.ComponentModel.Container components;
        protected string strLabel;
        /// <summary>
        /// strLabel is set before InitializeComponent because that method copies it into
        /// label1.Text.
        /// </summary>
        public Remote(string labelText)
        {
            this.strLabel = labelText;
            this.InitializeComponent();
            this.Fclose = new Remote.closeFormDelegate(this.closeD);


        }
        public void closeD()
        {
            this.Close();
        }

       
    }
}
