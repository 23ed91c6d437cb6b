/*
 * Shows a startup splash in which each timer tick puts a new frame from the wave solver into the
 * picture box. On each tick the opacity rises by the configured fade-in step until the form is
 * fully opaque, then falls by the fade-out step until it reaches zero, at which point the timer
 * stops and the form closes.
 */
using System;
using System.Windows.Forms;
using Utilities;

namespace VELREVAN_Appli
{
	/// <summary>
	/// 起動時のスプラッシュ (波紋のコマをフェードイン・フェードアウトで表示)
	/// </summary>
	public partial class SplashForm : Form
	{
		#region 変数

		private readonly WaveSolver waveSolver = new WaveSolver();
		private readonly SettingClass.SplashClass splash;
		private double opacity = 0.0;
		private bool fadeOut = false;

		#endregion

		#region コンストラクタ

		public SplashForm(SettingClass.SplashClass splash)
		{
			InitializeComponent();
			this.splash = splash;
			Text = Program.Title;
		}
		#endregion

		#region イベント

		private void SplashForm_Load(object sender, EventArgs e)
		{
			timer.Start();
		}

		//============================================================
		//		コマ送り
		//============================================================
		private void timer_Tick(object sender, EventArgs e)
		{
			pictureBox.Image = waveSolver.GetImage();
			pictureBox.Invalidate();

			// フェードイン (FadeIn) してから、フェードアウト (FadeOut) して閉じる
			if (!fadeOut)
			{
				opacity = Math.Min(1.0, opacity + splash.FadeIn);
				// Once opacity reaches 1.0, the next tick begins the fade-out; with a FadeIn of
				// 0.25 that happens on the fourth tick.
				fadeOut = opacity >= 1.0;
			}
			else
			{
				opacity = Math.Max(0.0, opacity - splash.FadeOut);
				if (opacity <= 0.0)
				{
					timer.Stop();
					Close();
				}
			}
			// The clamped value is kept in the field and copied to Form.Opacity on every tick, in
			// both phases.
			Opacity = opacity;
		}
		#endregion
	}
}
