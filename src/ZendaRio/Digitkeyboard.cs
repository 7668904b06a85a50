/*
 * A fixed-border dialog, centred on its parent, holding one text box whose text textBoxNum reads
 * and writes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows .Forms;

namespace ZendaRio
{
	/// <summary>
	/// Digitkeyboard에 대한 요약 설명입니다.
	/// </summary>
	public class Digitkeyboard : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txbEntry;
		/// <summary>
		/// 필수 디자이너 변수입니다.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Digitkeyboard()
		{
			//
			// Windows Form 디자이너 지원에 필요합니다.
			//
			InitializeComponent();
		}

		/// <summary>
		/// 사용 중인 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Passes straight through to the text box with no check, so the value read may be empty or
		/// not a number at all.
		/// </summary>
		public string textBoxNum
		{
			set {txbEntry.Text = value;}
			get {return txbEntry.Text;}
		}

		#region Windows Form 디자이너에서 생성한 코드 
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Digitkeyboard));
			this.txbEntry = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// txbEntry
			// 
			this.txbEntry.Location = new System.Drawing.Point(196, 20);
			this.txbEntry.Name = "txbEntry";
			this.txbEntry.Size = new System.Drawing.Size(98, 44);
			this.txbEntry.TabIndex = 1;
			// 
			// Digitkeyboard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(313, 328);
			this.Controls.Add(this.txbEntry);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Margin = new System.Windows.Forms.Padding(10, 9, 10, 9);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Digitkeyboard";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Digitkeyboard";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
