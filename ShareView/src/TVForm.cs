/*
 * Shows a borderless preview window whose black panel plTV is handed to
 * InitWindow.MainPanel.StreamTSSetup for playback, and keeps a separate WPF window, SizeForm,
 * pinned inside its top-right corner. Eight thin border strips act as resize handles: MouseDown on
 * any of them sets the shared Active flag, MouseMove changes Size and Location by the mouse offset
 * while it is set, and MouseUp clears it. Dragging plTV moves the whole form in the same way.
 * After each move or resize the overlay's position is worked out again from this form's pixel
 * bounds, converted to WPF's 1/96-inch units when the DPI is not 96. Two timers poll the source:
 * one restarts playback when the input resolution changes, the other enables or disables
 * MainPanel's record button from the HDCP state, and closing the form tears playback down and
 * resets MainPanel's indicators.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace ShareView
{
    public partial class TVForm : Form
    {
		/// <summary>
		/// Win32 call that sends text to an attached debugger or debug viewer; here it is only used
		/// when a resolution change is detected.
		/// </summary>
		[DllImport("KERNEL32.DLL", CharSet = CharSet.Auto, SetLastError = true)]
		static extern void OutputDebugString(string Text);

        /// <summary>
        /// Codes for input video modes. CheckRes_Tick compares the integer from getResolution with
        /// these values by number and tests only EUnknow by name, so renumbering would change which
        /// reading counts as unknown; the numbers do not follow resolution order.
        /// </summary>
        public enum ResolutionType
        {
            E1080i_60Hz = 0,
            E720p_60Hz = 1,
            E480p_60Hz = 2,
            E480i_60Hz = 3,
            ECVBS_NTSC = 4,
            E1080i_50Hz = 5,
            E720p_50Hz = 6,
            E576p_50Hz = 7,
            E576i_50Hz = 8,
            ECVBS_PAL = 9,
            E1080i_60Hz_HDMI = 10,
            E720p_60Hz_HDMI = 11,
            E480p_60Hz_HDMI = 12,
            E480i_60Hz_HDMI = 13,
            E1080i_50Hz_HDMI = 14,
            E720p_50Hz_HDMI = 15,
            E576p_50Hz_HDMI = 16,
            E576i_50Hz_HDMI = 17,
            ESVIDEO_NTSC = 18,
            ESVIDEO_PAL = 19,
            E1080p_25Hz_HDMI = 20,
            E1080p_30Hz_HDMI = 21,
            /// <summary>
            /// The only member with its own branch in the shown code: a reading of 22 stops
            /// playback in CheckRes_Tick.
            /// </summary>
            EUnknow = 22,
            E640x480p_60Hz_HDMI = 23,
            E1080p_30Hz = 24,
            E1080p_25Hz = 25,
            E1080p_50Hz_HDMI = 26,
            E1080p_60Hz_HDMI = 27,
            E1080p_24Hz_HDMI = 28,
            E1080p_60Hz = 29,
            E1080p_50Hz = 30,
            E1080p_24Hz = 31,
            E800_600_DVI = 32,
            E1024_768_DVI = 33,
            E1152_864_DVI = 34,
            E1280_768_DVI = 35,
            E1280_800_DVI = 36,
            E1280_960_DVI = 37,
            E1280_1024_DVI = 38,
            E1360_768_DVI = 39,
            E1440_900_DVI = 40,
            E1600_900_DVI = 41,
            E1680_1050_DVI = 42,
        }




		/// <summary>
		/// Companion WPF window created together with the form; the constructor makes this form its
		/// owner, and every move or resize puts it back at the top-right corner inside the border.
		/// </summary>
		public CaptureSizeForm SizeForm = new CaptureSizeForm();
		int CurrentRes = -1;
		/// <summary>
		/// Filled by getHDCP once a second in Signaltimer_Tick; 0 enables recording, any other
		/// value disables it.
		/// </summary>
		int isHDCP;
		/// <summary>
		/// Shared by all eight border strips: set on MouseDown of any of them, cleared on MouseUp
		/// of any of them, and checked by every border MouseMove, so only one resize drag is
		/// tracked at a time.
		/// </summary>
		bool Active;
		/// <summary>
		/// True from MouseDown to MouseUp on plTV; plTV_MouseMove moves the form only while it is
		/// set.
		/// </summary>
		bool LeftMouseButtonDown;

        public TVForm()
		{
			
			// Must run first, because borderEvents and the code below use the controls it creates.
			InitializeComponent();
			borderEvents();
			// Making this form's native window the owner of the WPF window keeps the overlay above
			// the form and ties its lifetime and minimizing to the form; reading Handle also
			// forces the form's native window to be created here.
			System.Windows.Interop.WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(SizeForm);
			wih.Owner = this.Handle;
			float dpiX, dpiY;
			// DPI of this form's screen, read from a short-lived Graphics object; the same pattern
			// is repeated in every handler that moves the overlay.
			Graphics graphics = this.CreateGraphics();
			dpiX = graphics.DpiX;
			dpiY = graphics.DpiY;
			graphics.Dispose();
			if (dpiX != 96)
			{
				// SizeForm is a WPF window, so its Left, Top and Width are in 1/96-inch units,
				// while this form's Left, Width and BorderWidth are in pixels. At any DPI other
				// than 96 the overlay width is first turned into pixels to find the right edge, and
				// the result is then turned back into WPF units. Example at 120 DPI: Left 100,
				// Width 714, BorderWidth 3 and overlay width 80 give 100 + 714 - 3 - 100 = 711 px,
				// which becomes 711 * 96 / 120 = 568.8.
				SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width*dpiX/96;
				SizeForm.Left = SizeForm.Left * 96 / dpiX;
				SizeForm.Top = this.Top + this.BorderWidth;
				SizeForm.Top = SizeForm.Top * 96 / dpiY;
			}
			else
			{
				// At 96 DPI both unit systems are equal, so the pixel values are used unchanged.
				SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width;
				SizeForm.Top = this.Top + this.BorderWidth;
			}
			// Shown only after its first position has been set.
			SizeForm.Visibility = System.Windows.Visibility.Visible;
			
			// The video graph is built with the native handle of plTV and then started;
			// TVForm_FormClosed later calls removeGraph on the same object.
			InitWindow.MainPanel.StreamTSSetup.initGraph(this.plTV.Handle);
			InitWindow.MainPanel.StreamTSSetup.play();
			// The resolution poll is started only when MainPanel.SetupWindowSF.ClientNumber is
			// above 1, whereas Signaltimer always runs.
			if (InitWindow.MainPanel.SetupWindowSF.ClientNumber > 1)
			{
				CheckRes.Enabled = true;
			}
			
			Signaltimer.Enabled = true;

			// Uses the icon embedded in the running executable.
			Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);


		}


		#region Borders



		/// <summary>
		/// Associate an event to each control
		/// </summary>
		private void borderEvents()
		{
			
			this.borderNW.SizeMode = PictureBoxSizeMode.StretchImage;
			// Each strip gets the same three handlers, and all of them share the Active flag, so a
			// press on one strip and a release on another still ends the drag.
			this.borderE.MouseDown += new MouseEventHandler(borderE_MouseDown);
			this.borderE.MouseMove += new MouseEventHandler(borderE_MouseMove);
			this.borderE.MouseUp += new MouseEventHandler(borderE_MouseUp);

			this.borderS.MouseDown += new MouseEventHandler(borderS_MouseDown);
			this.borderS.MouseMove += new MouseEventHandler(borderS_MouseMove);
			this.borderS.MouseUp += new MouseEventHandler(borderS_MouseUp);

			this.borderSE.MouseDown += new MouseEventHandler(borderSE_MouseDown);
			this.borderSE.MouseMove += new MouseEventHandler(borderSE_MouseMove);
			this.borderSE.MouseUp += new MouseEventHandler(borderSE_MouseUp);

			this.borderW.MouseDown += new MouseEventHandler(borderW_MouseDown);
			this.borderW.MouseMove += new MouseEventHandler(borderW_MouseMove);
			this.borderW.MouseUp += new MouseEventHandler(borderW_MouseUp);

			this.borderSW.MouseDown +=new MouseEventHandler(borderSW_MouseDown);
			this.borderSW.MouseMove +=new MouseEventHandler(borderSW_MouseMove);
			this.borderSW.MouseUp +=new MouseEventHandler(borderSW_MouseUp);

			this.borderN.MouseDown += new MouseEventHandler(borderN_MouseDown);
			this.borderN.MouseMove += new MouseEventHandler(borderN_MouseMove);
			this.borderN.MouseUp += new MouseEventHandler(borderN_MouseUp);

			this.borderNE.MouseDown += new MouseEventHandler(borderNE_MouseDown);
			this.borderNE.MouseMove += new MouseEventHandler(borderNE_MouseMove);
			this.borderNE.MouseUp += new MouseEventHandler(borderNE_MouseUp);

			this.borderNW.MouseDown += new MouseEventHandler(borderNW_MouseDown);
			this.borderNW.MouseMove += new MouseEventHandler(borderNW_MouseMove);
			this.borderNW.MouseUp += new MouseEventHandler(borderNW_MouseUp);

		}


		/// <summary>
		/// Border East : Mouse Down
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderE_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = true;
		}
		/// <summary>
		/// Border East : Mouse Move = Resize the form
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderE_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (Active)
			{
				// e.X is measured from borderE's left edge, so with the pointer 10 px right of it
				// the width goes from 714 to 724. Shrinking is stopped at 600 by MinimumSize.
				// Setting Size raises SizeChanged, whose handler moves the overlay.
				this.Size = new System.Drawing.Size(this.Width + e.Location.X, this.Height);

				this.Refresh();
			}
		}
		/// <summary>
		/// Border East : Mouse Up
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderE_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = false;
		}

		/// <summary>
		/// Border South : Mouse Down
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderS_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = true;
		}
		/// <summary>
		/// Border South : Mouse Move = Resize the form
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderS_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (Active)
			{
				// Height grows by e.Y, measured from borderS's top edge; for example e.Y 8 turns
				// 514 into 522, and MinimumSize keeps the height at 514 or more.
				this.Size = new System.Drawing.Size(this.Width, this.Height + e.Y);
				float dpiX, dpiY;
				Graphics graphics = this.CreateGraphics();
				dpiX = graphics.DpiX;
				dpiY = graphics.DpiY;
				graphics.Dispose();
				// The overlay formula uses only Left, Top, Width and BorderWidth, so a change of
				// height alone leaves its position unchanged.
				if (dpiX != 96)
				{
					SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width * dpiX / 96;
					SizeForm.Left = SizeForm.Left * 96 / dpiX;
					SizeForm.Top = this.Top + this.BorderWidth;
					SizeForm.Top = SizeForm.Top * 96 / dpiY;
				}
				this.Refresh();
			}
		}
		/// <summary>
		/// Border South : Mouse Up
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderS_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = false;
		}

		/// <summary>
		/// Border SouthEast : Mouse Down
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderSE_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = true;
		}
		/// <summary>
		/// Border SouthEast : Mouse Move = Resize the form
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderSE_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (Active)
			{
				// Both axes change at once; e (5, 8) on a 714 x 514 form gives 719 x 522.
				this.Size = new System.Drawing.Size(this.Width + e.Location.X, this.Height + e.Location.Y);
				float dpiX, dpiY;
				Graphics graphics = this.CreateGraphics();
				dpiX = graphics.DpiX;
				dpiY = graphics.DpiY;
				graphics.Dispose();
				if (dpiX != 96)
				{
					SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width * dpiX / 96;
					SizeForm.Left = SizeForm.Left * 96 / dpiX;
					SizeForm.Top = this.Top + this.BorderWidth;
					SizeForm.Top = SizeForm.Top * 96 / dpiY;
				}
				
				this.Refresh();
			}
		}
		/// <summary>
		/// Border SouthEast : Mouse Up
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderSE_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = false;
		}

		/// <summary>
		/// Border West : Mouse Down
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderW_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = true;
		}
		/// <summary>
		/// Border West : Mouse Move = Resize the form
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderW_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (Active)
			{
				// Negative X means the pointer is left of the strip: Left moves by X and Width
				// grows by the same amount, so the right edge stays put; X -6 on a 714 wide form
				// gives Width 720 and Left 6 px further left. Growing needs no minimum check.
				if (e.Location.X < 0)
				{
					this.Location = new System.Drawing.Point(this.Left + e.Location.X, this.Top);
					this.Size = new System.Drawing.Size(this.Width - e.Location.X, this.Height);
					float dpiX, dpiY;
					Graphics graphics = this.CreateGraphics();
					dpiX = graphics.DpiX;
					dpiY = graphics.DpiY;
					graphics.Dispose();
					if (dpiX != 96)
					{
						SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width * dpiX / 96;
						SizeForm.Left = SizeForm.Left * 96 / dpiX;
						SizeForm.Top = this.Top + this.BorderWidth;
						SizeForm.Top = SizeForm.Top * 96 / dpiY;
					}
				}
				else
				{
					// For X of 0 or more the form would shrink, and this happens only while the
					// new width stays above 600. At 600 MinimumSize would clamp Size while
					// Location still moved, which would shift the right edge.
					if (this.Width - e.Location.X > 600)
					{
						// Width drops by X and Left rises by X, so Left + Width, the right edge,
						// is unchanged.
						this.Size = new System.Drawing.Size(this.Width - e.Location.X, this.Height);
						this.Location = new System.Drawing.Point(this.Left + e.Location.X, this.Top);
						float dpiX, dpiY;
						Graphics graphics = this.CreateGraphics();
						dpiX = graphics.DpiX;
						dpiY = graphics.DpiY;
						graphics.Dispose();
						if (dpiX != 96)
						{
							SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width * dpiX/96;
							SizeForm.Left = SizeForm.Left * 96 / dpiX;
							SizeForm.Top = this.Top + this.BorderWidth;
							SizeForm.Top = SizeForm.Top * 96 / dpiY;
						}
					}
				}
				this.Refresh();
			}
		}
		/// <summary>
		/// Border West : Mouse Up
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderW_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = false;
		}

		/// <summary>
		/// Border SouthWest : Mouse Down
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderSW_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = true;
		}
		/// <summary>
		/// Border SouthWest : Mouse Move = Resize the form
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderSW_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (Active)
			{
				// Same rules as borderW_MouseMove for the left edge, with the height growing or
				// shrinking by e.Y as for borderS.
				if (e.Location.X < 0)
				{
					this.Location = new System.Drawing.Point(this.Left + e.Location.X, this.Top);
					this.Size = new System.Drawing.Size(this.Width - e.Location.X, this.Height + e.Location.Y);
					float dpiX, dpiY;
					Graphics graphics = this.CreateGraphics();
					dpiX = graphics.DpiX;
					dpiY = graphics.DpiY;
					graphics.Dispose();
					if (dpiX != 96)
					{
						SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width * dpiX / 96;
						SizeForm.Left = SizeForm.Left * 96 / dpiX;
						SizeForm.Top = this.Top + this.BorderWidth;
						SizeForm.Top = SizeForm.Top * 96 / dpiY;
					}
				}
				else
				{
					if (this.Width - e.Location.X > 600)
					{
						this.Size = new System.Drawing.Size(this.Width - e.Location.X, this.Height + e.Location.Y);
						this.Location = new System.Drawing.Point(this.Left + e.Location.X, this.Top);
						float dpiX, dpiY;
						Graphics graphics = this.CreateGraphics();
						dpiX = graphics.DpiX;
						dpiY = graphics.DpiY;
						graphics.Dispose();
						if (dpiX != 96)
						{
							SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width * dpiX / 96;
							SizeForm.Left = SizeForm.Left * 96 / dpiX;
							SizeForm.Top = this.Top + this.BorderWidth;
							SizeForm.Top = SizeForm.Top * 96 / dpiY;
						}
					}
				}
				this.Refresh();
			}
		}
		/// <summary>
		/// Border SouthWest : Mouse Up
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderSW_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = false;
		}

		/// <summary>
		/// Border North : Mouse Down
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderN_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = true;
		}
		/// <summary>
		/// Border North : Mouse Move = Resize the form
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderN_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (Active)
			{
				// Positive Y means the pointer is below the strip's top edge, so the form shrinks
				// from the top; this happens only while the new height stays above 514, the
				// MinimumSize height, so the bottom edge does not move.
				if (e.Y > 0)
				{
					if (this.Height - e.Y > 514)
					{
						this.Size = new System.Drawing.Size(this.Width, this.Height - e.Y);
						this.Location = new System.Drawing.Point(this.Left, this.Top + e.Y);
						float dpiX, dpiY;
						Graphics graphics = this.CreateGraphics();
						dpiX = graphics.DpiX;
						dpiY = graphics.DpiY;
						graphics.Dispose();
						if (dpiX != 96)
						{
							SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width * dpiX / 96;
							SizeForm.Left = SizeForm.Left * 96 / dpiX;
							SizeForm.Top = this.Top + this.BorderWidth;
							SizeForm.Top = SizeForm.Top * 96 / dpiY;
						}
						
					}
				}
				else
				{
					// Y of 0 or less grows the form upward: Y -8 lifts Top by 8 and turns Height
					// 514 into 522.
					this.Location = new System.Drawing.Point(this.Left, this.Top + e.Y);
					this.Size = new System.Drawing.Size(this.Width, this.Height - e.Y);
					float dpiX, dpiY;
					Graphics graphics = this.CreateGraphics();
					dpiX = graphics.DpiX;
					dpiY = graphics.DpiY;
					graphics.Dispose();
					if (dpiX != 96)
					{
						SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width * dpiX / 96;
						SizeForm.Left = SizeForm.Left * 96 / dpiX;
						SizeForm.Top = this.Top + this.BorderWidth;
						SizeForm.Top = SizeForm.Top * 96 / dpiY;
					}
				}
				this.Refresh();
			}
		}
		/// <summary>
		/// Border North : Mouse Up
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderN_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = false;
		}

		/// <summary>
		/// Border NorthEast : Mouse Down
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderNE_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = true;
		}
		/// <summary>
		/// Border NorthEast : Mouse Move = Resize the form
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderNE_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (Active)
			{
				// The top edge follows the borderN rules while Width changes by e.X as for
				// borderE. Both branches require the new height to be above 514 and differ only in
				// whether Location or Size is set first, so when the height is at 514 and e.Y is 0
				// or more, the width does not change either.
				if (e.Y < 0)
				{
					if (this.Height - e.Y > 514)
					{
						this.Location = new System.Drawing.Point(this.Left, this.Top + e.Y);
						this.Size = new System.Drawing.Size(this.Width + e.X, this.Height - e.Y);
						float dpiX, dpiY;
						Graphics graphics = this.CreateGraphics();
						dpiX = graphics.DpiX;
						dpiY = graphics.DpiY;
						graphics.Dispose();
						if (dpiX != 96)
						{
							SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width * dpiX / 96;
							SizeForm.Left = SizeForm.Left * 96 / dpiX;
							SizeForm.Top = this.Top + this.BorderWidth;
							SizeForm.Top = SizeForm.Top * 96 / dpiY;
						}
					}
				}
				else
				{
					if (this.Height - e.Y > 514)
					{
						this.Size = new System.Drawing.Size(this.Width + e.X, this.Height - e.Y);
						this.Location = new System.Drawing.Point(this.Left, this.Top + e.Y);
						float dpiX, dpiY;
						Graphics graphics = this.CreateGraphics();
						dpiX = graphics.DpiX;
						dpiY = graphics.DpiY;
						graphics.Dispose();
						if (dpiX != 96)
						{
							SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width * dpiX / 96;
							SizeForm.Left = SizeForm.Left * 96 / dpiX;
							SizeForm.Top = this.Top + this.BorderWidth;
							SizeForm.Top = SizeForm.Top * 96 / dpiY;
						}
					}
				}
				this.Refresh();
			}
		}
		/// <summary>
		/// Border NorthEast : Mouse Up
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderNE_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = false;
		}

		/// <summary>
		/// Border NorthWest : Mouse Down
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderNW_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = true;
		}
		/// <summary>
		/// Border NorthWest : Mouse Move = Resize the form
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderNW_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (Active)
			{
				// Left and Top move by X and Y while Width and Height change by the same amounts
				// in the opposite direction, which keeps the bottom-right corner fixed. Both
				// branches require the result to stay above 600 x 514; e (-4, -6) on a 714 x 514
				// form at (100, 100) gives (96, 94) and 718 x 520.
				if ((e.Y < 0)||(e.Location.X<0))
				{
					if ((this.Width - e.Location.X > 600)&&(this.Height - e.Y > 514))
					{
						this.Location = new System.Drawing.Point(this.Left + e.Location.X, this.Top + e.Y);
						this.Size = new System.Drawing.Size(this.Width - e.Location.X, this.Height - e.Y);
						float dpiX, dpiY;
						Graphics graphics = this.CreateGraphics();
						dpiX = graphics.DpiX;
						dpiY = graphics.DpiY;
						graphics.Dispose();
						if (dpiX != 96)
						{
							SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width * dpiX / 96;
							SizeForm.Left = SizeForm.Left * 96 / dpiX;
							SizeForm.Top = this.Top + this.BorderWidth;
							SizeForm.Top = SizeForm.Top * 96 / dpiY;
						}
					}
				}
				else
				{
					if ((this.Width - e.Location.X > 600)&&(this.Height - e.Y > 514))
					{
						this.Size = new System.Drawing.Size(this.Width - e.Location.X, this.Height - e.Y);
						this.Location = new System.Drawing.Point(this.Left + e.Location.X, this.Top + e.Y);
						float dpiX, dpiY;
						Graphics graphics = this.CreateGraphics();
						dpiX = graphics.DpiX;
						dpiY = graphics.DpiY;
						graphics.Dispose();
						if (dpiX != 96)
						{
							SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width * dpiX / 96;
							SizeForm.Left = SizeForm.Left * 96 / dpiX;
							SizeForm.Top = this.Top + this.BorderWidth;
							SizeForm.Top = SizeForm.Top * 96 / dpiY;
						}
					}

				}
				this.Refresh();
			}
		}
		/// <summary>
		/// Border NorthWest : Mouse Up
		/// </summary>
		/// <param name="sender"><see cref="System.Object"/></param>
		/// <param name="e"><see cref="System.Windows.Forms.MouseEventArgs"/></param>
		private void borderNW_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Active = false;
		}
		#endregion

		/// <summary>
		/// Border width
		/// </summary>
		public int BorderWidth
		{
			// The getter reads borderE alone, and the setter keeps all four edges equal, so the
			// value stands for every edge; it is the inset used by every overlay position formula.
			get { return borderE.Width; }
			set
			{
				borderE.Width = value;
				borderW.Width = value;
				// The north and south strips are the panels that hold the corner pieces, so their
				// height sets the thickness of the top and bottom borders.
				panelSouth.Height = value;
				panelNorth.Height = value;
			}
		}
		/// <summary>
		/// Border color
		/// </summary>
		public System.Drawing.Color BorderColor
		{
			// Write-only; the designer gives all eight pieces SystemColors.ActiveCaption until
			// this is set.
			set
			{
				this.borderE.BackColor = value;
				this.borderW.BackColor = value;
				this.borderN.BackColor = value;
				this.borderNE.BackColor = value;
				this.borderS.BackColor = value;
				this.borderSE.BackColor = value;
				this.borderSW.BackColor = value;
				this.borderNW.BackColor = value;
			}
		}
		/// <summary>
		/// Width saved by HideBorders for ShowBorders; it is 0 until HideBorders runs, so
		/// ShowBorders called before then leaves the borders 0 wide.
		/// </summary>
		int shownBorderWidth;
		/// <summary>
		/// Hide borders (setting the Border with to 0).
		/// </summary>
		public void HideBorders()
		{
			// Width is set to 0 before hiding, so the overlay offset drops to zero. ShowBorders
			// restores the width kept here.
			shownBorderWidth = this.BorderWidth;
			this.BorderWidth = 0;
			this.borderE.Visible = false;
			this.borderW.Visible = false;
			this.panelSouth.Visible = false;
			this.panelNorth.Visible = false;
		}
		/// <summary>
		/// Show borders
		/// </summary>
		public void ShowBorders()
		{
			// Restores the width saved by the most recent HideBorders; calling HideBorders twice
			// in a row saves 0 the second time.
			this.BorderWidth = shownBorderWidth;
			this.borderE.Visible = true;
			this.borderW.Visible = true;
			this.panelSouth.Visible = true;
			this.panelNorth.Visible = true;
		}

		/// <summary>
		/// When the form closes, MainPanel's play and capture flags are cleared, its connect image
		/// and mode label are reset, the video graph is removed, the record LED and time are
		/// hidden, the capture timer is stopped, both timers of this form are disabled, and
		/// MainPanel.SetupButton runs last.
		/// </summary>
		private void TVForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			InitWindow.MainPanel.isPlay = false;
			InitWindow.MainPanel.isCapture = false;
			InitWindow.MainPanel.LoadConnectImage();
			InitWindow.MainPanel.lbCurrentMode.Content = "";
			InitWindow.MainPanel.StreamTSSetup.removeGraph();
			InitWindow.MainPanel.imRecordLed.Visibility = System.Windows.Visibility.Hidden;
			InitWindow.MainPanel.lbRecordTime.Visibility = System.Windows.Visibility.Hidden;
			InitWindow.MainPanel.CaptureTimer.Stop();
			CheckRes.Enabled = false;
			Signaltimer.Enabled = false;
			InitWindow.MainPanel.SetupButton();
		}

		/// <summary>
		/// Raised by every change of Size, including those made by the border handlers, so this is
		/// the common place where the overlay is kept at the top-right inside the border.
		/// </summary>
		private void TVForm_SizeChanged(object sender, EventArgs e)
		{
			float dpiX, dpiY;
			Graphics graphics = this.CreateGraphics();
			dpiX = graphics.DpiX;
			dpiY = graphics.DpiY;
			graphics.Dispose();
			if (dpiX != 96)
			{
				SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width * dpiX / 96;
				SizeForm.Left = SizeForm.Left * 96 / dpiX;
				SizeForm.Top = this.Top + this.BorderWidth;
				SizeForm.Top = SizeForm.Top * 96 / dpiY;
			}
			else
			{
				SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width;
				SizeForm.Top = this.Top + this.BorderWidth;
			}
			// After the overlay has been placed, StreamTSSetup is asked to refresh its video
			// window for the new form size.
			InitWindow.MainPanel.StreamTSSetup.refleshVideoWindow();

		}

		/// <summary>
		/// Runs every 500 ms, but only if the constructor enabled it.
		/// </summary>
		private void CheckRes_Tick(object sender, EventArgs e)
		{
			
			// Disabling the timer and enabling it again at the end restarts the 500 ms interval
			// from the moment this check finishes, so slow stop and play calls do not shorten the
			// gap between checks.
			CheckRes.Enabled = false;
			int CurRes = 0;
			InitWindow.MainPanel.StreamTSSetup.getResolution(ref CurRes);
			// EUnknow is treated as "no usable input": playback is stopped and EUnknow is stored on
			// MainPanel. Playback is restarted when a known resolution differs from the stored
			// one, so also when the signal comes back after a loss.
			if (CurRes != (int)ResolutionType.EUnknow)
			{
				// Example: stored 0 and read 2 leads to stop, store 2 and play; reading 2 again on
				// the next tick does nothing.
				if (InitWindow.MainPanel.CurrentRes != CurRes)
				{
					// Change resolution display
					OutputDebugString("Change Resolution");
					InitWindow.MainPanel.StreamTSSetup.stop();
					InitWindow.MainPanel.CurrentRes = CurRes;
					InitWindow.MainPanel.StreamTSSetup.play();
				}
			}
			else
			{
				// While the input stays unknown, stop is called again on every tick.
				InitWindow.MainPanel.StreamTSSetup.stop();
				InitWindow.MainPanel.CurrentRes = CurRes;
			}
			
			CheckRes.Enabled = true;
		}

		/// <summary>
		/// Runs every 1000 ms from construction until the form closes.
		/// </summary>
		private void Signaltimer_Tick(object sender, EventArgs e)
		{
			InitWindow.MainPanel.StreamTSSetup.getHDCP(ref this.isHDCP);
			if (this.isHDCP == 0)
			{
				InitWindow.MainPanel.imRecord.IsEnabled = true;
				// The image path is built from InitWindow.UIFolder, and a new BitmapImage is
				// created and assigned on every tick, even when the HDCP state has not changed.
				System.Uri u = new System.Uri(InitWindow.UIFolder + "\\Buttons\\Record.png", UriKind.Absolute);
				System.Windows.Media.ImageSource i = new System.Windows.Media.Imaging.BitmapImage(u);
				InitWindow.MainPanel.imRecord.Source = i;
			}
			else
			{
				InitWindow.MainPanel.imRecord.IsEnabled = false;
				System.Uri u = new System.Uri(InitWindow.UIFolder + "\\Buttons\\Record_D.png", UriKind.Absolute);
				System.Windows.Media.ImageSource i = new System.Windows.Media.Imaging.BitmapImage(u);
				InitWindow.MainPanel.imRecord.Source = i;
			}
		}
		System.Drawing.Point oldp = new System.Drawing.Point();
		/// <summary>
		/// Point inside plTV where the drag started, in plTV's own coordinates.
		/// </summary>
		System.Drawing.Point OldPosition = new System.Drawing.Point();
		
		private void plTV_MouseDown(object sender, MouseEventArgs e)
		{
			OldPosition = e.Location;
			LeftMouseButtonDown = true;
		}

		private void plTV_MouseMove(object sender, MouseEventArgs e)
		{
			// A maximized form is not dragged.
			if ((LeftMouseButtonDown) && (this.WindowState != FormWindowState.Maximized))
			{
				// plTV moves with the form, so e is measured from the panel's new position; moving
				// by the offset from the grab point keeps that point under the pointer. Grabbed at
				// (50, 40) with the pointer now at (60, 45), the form moves 10 px right and 5 px
				// down.
				this.Left = (e.X - OldPosition.X) + this.Left;
				this.Top = (e.Y - OldPosition.Y) + this.Top;
				float dpiX, dpiY;
				Graphics graphics = this.CreateGraphics();
				dpiX = graphics.DpiX;
				dpiY = graphics.DpiY;
				graphics.Dispose();
				// Moving without resizing raises no SizeChanged, so the overlay is placed here in
				// both DPI cases.
				if (dpiX != 96)
				{
					SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width * dpiX / 96;
					SizeForm.Left = SizeForm.Left * 96 / dpiX;
					SizeForm.Top = this.Top + this.BorderWidth;
					SizeForm.Top = SizeForm.Top * 96 / dpiY;
				}
				else
				{
					SizeForm.Left = this.Left + this.Width - this.BorderWidth - SizeForm.Width;
					SizeForm.Top = this.Top + this.BorderWidth;
				}
			}


		}

		private void plTV_MouseUp(object sender, MouseEventArgs e)
		{
			// Ends the drag started in plTV_MouseDown.
			LeftMouseButtonDown = false;
		}


	}
}
