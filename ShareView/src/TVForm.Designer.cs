namespace ShareView
{
	partial class TVForm
	{
		/// <summary>
		/// Reguired designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Reguired method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.plTV = new System.Windows.Forms.Panel();
            this.borderE = new System.Windows.Forms.PictureBox();
            this.borderW = new System.Windows.Forms.PictureBox();
            this.panelNorth = new System.Windows.Forms.Panel();
            this.borderN = new System.Windows.Forms.PictureBox();
            this.borderNW = new System.Windows.Forms.PictureBox();
            this.borderNE = new System.Windows.Forms.PictureBox();
            this.panelSouth = new System.Windows.Forms.Panel();
            this.borderS = new System.Windows.Forms.PictureBox();
            this.borderSW = new System.Windows.Forms.PictureBox();
            this.borderSE = new System.Windows.Forms.PictureBox();
            this.pbTop = new System.Windows.Forms.PictureBox();
            this.CheckRes = new System.Windows.Forms.Timer(this.components);
            this.Signaltimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.borderE)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderW)).BeginInit();
            this.panelNorth.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.borderN)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderNW)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderNE)).BeginInit();
            this.panelSouth.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.borderS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderSW)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderSE)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).BeginInit();
            this.SuspendLayout();
            // 
            // plTV
            // 
            this.plTV.BackColor = System.Drawing.Color.Black;
            this.plTV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plTV.Location = new System.Drawing.Point(0, 0);
            this.plTV.Name = "plTV";
            this.plTV.Size = new System.Drawing.Size(714, 514);
            this.plTV.TabIndex = 16;
            this.plTV.MouseDown += new System.Windows.Forms.MouseEventHandler(this.plTV_MouseDown);
            this.plTV.MouseMove += new System.Windows.Forms.MouseEventHandler(this.plTV_MouseMove);
            this.plTV.MouseUp += new System.Windows.Forms.MouseEventHandler(this.plTV_MouseUp);
            // 
            // borderE
            // 
            this.borderE.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.borderE.Cursor = System.Windows.Forms.Cursors.SizeWE;
            this.borderE.Dock = System.Windows.Forms.DockStyle.Right;
            this.borderE.Location = new System.Drawing.Point(711, 0);
            this.borderE.Name = "borderE";
            this.borderE.Size = new System.Drawing.Size(3, 514);
            this.borderE.TabIndex = 17;
            this.borderE.TabStop = false;
            // 
            // borderW
            // 
            this.borderW.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.borderW.Cursor = System.Windows.Forms.Cursors.SizeWE;
            this.borderW.Dock = System.Windows.Forms.DockStyle.Left;
            this.borderW.Location = new System.Drawing.Point(0, 0);
            this.borderW.Name = "borderW";
            this.borderW.Size = new System.Drawing.Size(3, 514);
            this.borderW.TabIndex = 18;
            this.borderW.TabStop = false;
            // 
            // panelNorth
            // 
            this.panelNorth.Controls.Add(this.borderN);
            this.panelNorth.Controls.Add(this.borderNW);
            this.panelNorth.Controls.Add(this.borderNE);
            this.panelNorth.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelNorth.Location = new System.Drawing.Point(3, 0);
            this.panelNorth.Name = "panelNorth";
            this.panelNorth.Size = new System.Drawing.Size(708, 3);
            this.panelNorth.TabIndex = 19;
            // 
            // borderN
            // 
            this.borderN.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.borderN.Cursor = System.Windows.Forms.Cursors.SizeNS;
            this.borderN.Dock = System.Windows.Forms.DockStyle.Fill;
            this.borderN.Location = new System.Drawing.Point(20, 0);
            this.borderN.Name = "borderN";
            this.borderN.Size = new System.Drawing.Size(668, 3);
            this.borderN.TabIndex = 9;
            this.borderN.TabStop = false;
            // 
            // borderNW
            // 
            this.borderNW.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.borderNW.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
            this.borderNW.Dock = System.Windows.Forms.DockStyle.Left;
            this.borderNW.Location = new System.Drawing.Point(0, 0);
            this.borderNW.Name = "borderNW";
            this.borderNW.Size = new System.Drawing.Size(20, 3);
            this.borderNW.TabIndex = 1;
            this.borderNW.TabStop = false;
            // 
            // borderNE
            // 
            this.borderNE.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.borderNE.Cursor = System.Windows.Forms.Cursors.SizeNESW;
            this.borderNE.Dock = System.Windows.Forms.DockStyle.Right;
            this.borderNE.Location = new System.Drawing.Point(688, 0);
            this.borderNE.Name = "borderNE";
            this.borderNE.Size = new System.Drawing.Size(20, 3);
            this.borderNE.TabIndex = 0;
            this.borderNE.TabStop = false;
            // 
            // panelSouth
            // 
            this.panelSouth.Controls.Add(this.borderS);
            this.panelSouth.Controls.Add(this.borderSW);
            this.panelSouth.Controls.Add(this.borderSE);
            this.panelSouth.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelSouth.Location = new System.Drawing.Point(3, 511);
            this.panelSouth.Name = "panelSouth";
            this.panelSouth.Size = new System.Drawing.Size(708, 3);
            this.panelSouth.TabIndex = 20;
            // 
            // borderS
            // 
            this.borderS.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.borderS.Cursor = System.Windows.Forms.Cursors.SizeNS;
            this.borderS.Dock = System.Windows.Forms.DockStyle.Fill;
            this.borderS.Location = new System.Drawing.Point(20, 0);
            this.borderS.Name = "borderS";
            this.borderS.Size = new System.Drawing.Size(668, 3);
            this.borderS.TabIndex = 9;
            this.borderS.TabStop = false;
            // 
            // borderSW
            // 
            this.borderSW.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.borderSW.Cursor = System.Windows.Forms.Cursors.SizeNESW;
            this.borderSW.Dock = System.Windows.Forms.DockStyle.Left;
            this.borderSW.Location = new System.Drawing.Point(0, 0);
            this.borderSW.Name = "borderSW";
            this.borderSW.Size = new System.Drawing.Size(20, 3);
            this.borderSW.TabIndex = 1;
            this.borderSW.TabStop = false;
            // 
            // borderSE
            // 
            this.borderSE.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.borderSE.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
            this.borderSE.Dock = System.Windows.Forms.DockStyle.Right;
            this.borderSE.Location = new System.Drawing.Point(688, 0);
            this.borderSE.Name = "borderSE";
            this.borderSE.Size = new System.Drawing.Size(20, 3);
            this.borderSE.TabIndex = 0;
            this.borderSE.TabStop = false;
            // 
            // pbTop
            // 
            this.pbTop.BackColor = System.Drawing.Color.Gainsboro;
            this.pbTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbTop.Location = new System.Drawing.Point(3, 3);
            this.pbTop.Name = "pbTop";
            this.pbTop.Size = new System.Drawing.Size(708, 508);
            this.pbTop.TabIndex = 21;
            this.pbTop.TabStop = false;
            this.pbTop.Visible = false;
            // 
            // CheckRes
            // 
            this.CheckRes.Interval = 500;
            this.CheckRes.Tick += new System.EventHandler(this.CheckRes_Tick);
            // 
            // Signaltimer
            // 
            this.Signaltimer.Interval = 1000;
            this.Signaltimer.Tick += new System.EventHandler(this.Signaltimer_Tick);
            // 
            // TVForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(714, 514);
            this.Controls.Add(this.pbTop);
            this.Controls.Add(this.panelSouth);
            this.Controls.Add(this.panelNorth);
            this.Controls.Add(this.borderW);
            this.Controls.Add(this.borderE);
            this.Controls.Add(this.plTV);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimumSize = new System.Drawing.Size(600, 514);
            this.Name = "TVForm";
            this.Text = "Preview";
            this.SizeChanged += new System.EventHandler(this.TVForm_SizeChanged);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TVForm_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.borderE)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderW)).EndInit();
            this.panelNorth.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.borderN)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderNW)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderNE)).EndInit();
            this.panelSouth.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.borderS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderSW)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderSE)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTop)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.Timer CheckRes;
		public System.Windows.Forms.Panel plTV;
		private System.Windows.Forms.PictureBox borderE;
		private System.Windows.Forms.PictureBox borderW;
		private System.Windows.Forms.Panel panelNorth;
		private System.Windows.Forms.PictureBox borderN;
		private System.Windows.Forms.PictureBox borderNW;
		private System.Windows.Forms.PictureBox borderNE;
		private System.Windows.Forms.Panel panelSouth;
		private System.Windows.Forms.PictureBox borderS;
		private System.Windows.Forms.PictureBox borderSW;
		private System.Windows.Forms.PictureBox borderSE;
		private System.Windows.Forms.PictureBox pbTop;
		private System.Windows.Forms.Timer Signaltimer;
	}
}
