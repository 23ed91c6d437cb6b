/*
 * Simulates a 2D wave on a 300×300 grid with three float buffers and draws a 300×150 band of it
 * into a reused bitmap. Reset seeds two Gaussian bumps. Step advances one finite-difference time
 * step and rotates the buffers. GetImage and GetColorImage each run stepLoop steps, work out a
 * fade factor from stepCount, and write the middle band into their cached bitmap. stepCount is
 * shared: after stepMax steps, Step calls Reset, so the picture fades out and then restarts.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Utilities
{
	// 波動シミュレーションクラス
	public class WaveSolver
	{
		/// <summary>
		/// 100 mm spread over 300 cells gives a cell spacing of 1/3 mm.
		/// </summary>
		private static int kWaveWidth = 100;//mm
		private static int kWaveGrid  = 300;

		/// <summary>
		/// 8bpp indexed, 300×150, so each pixel is one palette byte.
		/// </summary>
		private Bitmap	bitmap;
		private Bitmap	colorBitmap;
		private bool    invColor;
		private bool    isGray = true;
		private int		brightValue = 64;
		private int		stepLoop = 3;
		private int		stepCount;
		private int		stepMax = 1000;
		private float	mul;
		private float	fadeOut = 1.0f;

		// ２次元平面上の位置を計算する
		private int valueIndex(int x,int y){ return y*kWaveGrid+x;}

		// 波動計算用の演算子
		private float[] _u_pre = new float[kWaveGrid * kWaveGrid];
		/// <summary>
		/// _u_cur holds the current field, _u_pre the previous step and _u_new the scratch output.
		/// Step rotates them, so no array is allocated per step.
		/// </summary>
		private float[] _u_cur = new float[kWaveGrid * kWaveGrid];
		private float[] _u_new = new float[kWaveGrid * kWaveGrid];

		// 初期化
		public WaveSolver()
		{
			// 画面に表示する波動面
			bitmap = new Bitmap(
              kWaveGrid,kWaveGrid / 2,
                PixelFormat.Format8bppIndexed);

            // isGray is still true when the constructor runs, so the palette is always set. Index
            // i maps to gray (i,i,i), so the byte written is the brightness.
            if (isGray)
            {
                // パレットの変更
                ColorPalette pal = bitmap.Palette;

                for (int i = 0; i < 256; i++)
                {
                    pal.Entries[i] = Color.FromArgb(i, i, i);
                }
                bitmap.Palette = pal;
            }

			// デフォルトのリセット
			Reset();

			// シミュレーション定数の時間変化量を計算
			float a     = (float)kWaveWidth / (float)kWaveGrid;
			float deltaT= 1.0f / 12.0f;
			float c     = 2.0f;

			// With a=1/3, deltaT=1/12 and c=2: (1/144·4)/(1/9) = 0.25. That is under the 0.5 limit
			// the explicit 2D scheme needs to stay stable.
			mul         = ((deltaT * deltaT) * (c * c)) / (a * a);
		}
		/// <summary>
		/// The this() call builds the bitmap and runs Reset first; the arguments then replace the
		/// default settings.
		/// </summary>
		public WaveSolver(bool inv, int bright,int step,int max):this()
		{
			invColor=inv;
			brightValue = bright;
			stepLoop = step;
			stepMax = max;
		}

		// ガウス関数
		private float Gauss(float x,float sigma)
		{
			// Sigma multiplies instead of divides, so the peak is sigma/√(2π): for sigma 3 that is
			// about 1.2, and Reset's ×20 makes the peaks about 24.
			return (float)(1.0 / Math.Sqrt(2 * Math.PI) * sigma *
				Math.Exp(-x*x / (2 * sigma * sigma)));
		}

		// 波動のリセット
		public void Reset()
		{
			// ガウス分布関数によって山を作る
			int flareX = kWaveGrid / 3;
			int flareY = kWaveGrid / 3;

			// The two bumps are centred at (100,100) and (200,200).
			int flareX2 = kWaveGrid * 2 / 3;
			int flareY2 = kWaveGrid * 2 / 3;

			int mapWidth=kWaveGrid;

			// Border rows and columns are never written, so they stay 0 and form a fixed edge that
			// Step also skips.
			for(int y=1;y<kWaveGrid - 1;++y)
			{
				for(int x=1;x<kWaveGrid - 1;++x)
				{
					int ptr = x + y*mapWidth;
					float value = 0.0f;

					float d1 = (float)Math.Sqrt(Math.Pow(x-flareX,2)+Math.Pow(y - flareY,2));

					value += Gauss(d1, 3.0f) * 20.0f;

					float d2 = (float)Math.Sqrt(Math.Pow(x - flareX2, 2) + Math.Pow(y - flareY2, 2));

					value += Gauss(d2, 3.0f) * 20.0f;

					_u_cur[ptr] = value;
				}
			}

			// With pre equal to cur, the field starts at rest.
			Array.Copy(_u_cur, _u_pre, _u_cur.Length);
			Array.Copy(_u_cur, _u_new, _u_cur.Length);
		}

		// 波動演算(１フレーム)
		public void Step()
		{
			// リセットの処理
			if(stepCount++ >= stepMax)
			{
				// stepCount is incremented before the test. With stepMax 1000, the first 1000
				// calls step normally and the 1001st resets, sets the count to 0, and then steps.
				Reset();
				stepCount=0;
			}
			int mapWidth=kWaveGrid;

			for (int y = 1; y < kWaveGrid - 1; ++y)
			{
				for (int x = 1; x < kWaveGrid - 1; ++x)
				{
					int ptr = x + y * mapWidth;

					// Five-point discrete Laplacian of the current field.
					float value = _u_cur[ptr - 1] + _u_cur[ptr + 1] +
								  _u_cur[ptr - mapWidth] + _u_cur[ptr + mapWidth] -
								  4 * _u_cur[ptr];

					// Leapfrog update: new = 2·cur − pre + mul·Laplacian.
					value = _u_cur[ptr] + _u_cur[ptr] - _u_pre[ptr] + mul * value;

					_u_new[ptr] = value;
				}
			}

			// バッファの交換
			float[] tmp = _u_pre;

			// After the rotation, _u_cur holds the newest field and the oldest buffer becomes the
			// next scratch. Its zero border is kept because Step never writes border cells.
			_u_pre = _u_cur;
			_u_cur = _u_new;
			_u_new = tmp;
		}

		// 描画用のイメージを戻す
		public Image GetImage()
		{
			// 一定回数過ぎたら徐々に見えなくさせる
			for (int i = 0; i < stepLoop; i++)
				{// ループ回数分計算
				this.Step();
				}
			// fade is 1 until within 100 steps of stepMax, then drops linearly. For example,
			// stepMax 1000 and stepCount 950 give 50/100 = 0.5.
			float fadeOutStart= 100f;
			float fadeRange = (stepMax - stepCount);
			float fade = Math.Max(0f, Math.Min(1f, fadeRange / fadeOutStart));

			// ビットマップ操作
			BitmapData destData = bitmap.LockBits(
				new Rectangle(0,0,bitmap.Width,bitmap.Height),
				ImageLockMode.ReadWrite,
				PixelFormat.Format8bppIndexed);
			// A 300-pixel 8bpp row is 300 bytes, a multiple of 4, so rows carry no padding and x +
			// y·Width addresses the locked data.
			byte[] imageBytes = new byte[bitmap.Width * bitmap.Height];
			Marshal.Copy(destData.Scan0,imageBytes,0,imageBytes.Length);

			int mapWidth = kWaveGrid;
			// 300·300/4 = 22500 is the start of row 75, so grid rows 75 to 224 are shown.
			int tmpOffset= kWaveGrid * kWaveGrid / 4; // ちょうど真ん中で切り出し
			for (int y = 0; y < bitmap.Height; y++)
			{
				for (int x = 0; x < bitmap.Width; x++)
				{
					int ptr = x + y * mapWidth + tmpOffset;

					// Scaled by brightValue: a height of 2.0 with 64 and fade 1 gives 128, clamped
					// to 0..255.
					float val = _u_cur[ptr] * brightValue * fade;
					byte b = (byte)Math.Max(0, Math.Min(255, val));

					imageBytes[x + (y * bitmap.Width)] = 
						(byte)(invColor ? 255 - b : b);
				}
			}

			// ビットマップを書き込んで終了
			Marshal.Copy(imageBytes, 0, destData.Scan0, imageBytes.Length);
			bitmap.UnlockBits(destData);

			// The same bitmap is returned on every call and overwritten by the next one.
			return bitmap;
		}

		// 描画用のイメージを戻す(カラー)
		public Image GetColorImage()
		{
			// 一定回数過ぎたら徐々に見えなくさせる
			for (int i = 0; i < stepLoop; i++)
			{// ループ回数分計算
				this.Step();
			}
			float fadeOutStart = 100f;
			float fadeRange = (stepMax - stepCount);
			float fade = Math.Max(0f, Math.Min(1f, fadeRange / fadeOutStart));

			// ビットマップ操作 (カラーは 32bpp のビットマップに描く)
			if (colorBitmap == null) colorBitmap = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb);
			BitmapData destData = colorBitmap.LockBits(
				new Rectangle(0, 0, bitmap.Width, bitmap.Height),
				ImageLockMode.ReadWrite,
				PixelFormat.Format32bppArgb);
			// Four bytes per pixel; with width 300 the stride is 1200, so p/4 is the pixel index.
			byte[] imageBytes = new byte[bitmap.Width * bitmap.Height * 4];
			Marshal.Copy(destData.Scan0, imageBytes, 0, imageBytes.Length);

			int mapWidth = kWaveGrid;
			int tmpOffset = kWaveGrid * kWaveGrid / 4; // ちょうど真ん中で切り出し
			for (int p = 0; p < imageBytes.Length; p += 4)
			{
				// Because the bitmap width equals the grid width, tmpOffset + p/4 covers the same
				// band as GetImage.
				float val = _u_cur[tmpOffset+p/4] * brightValue * fade;
				float val2 = (float)((byte)Math.Max(0, Math.Min(255, val)) / 255.0);
				// Hue and saturation come from SystemColors.ActiveCaption for each pixel. The wave
				// brightness, scaled to 0..1, is passed as the third component.
				var hsvColor = HsvColor.FromRgb(SystemColors.ActiveCaption);
				var rgbColor = HsvColor.ToRgb(new HsvColor(hsvColor.H,hsvColor.S,val2));
				// Format32bppArgb is stored in memory as B, G, R, A.
				imageBytes[p] = rgbColor.B;
				imageBytes[p+1] = rgbColor.G;
				imageBytes[p+2] = rgbColor.R;
				imageBytes[p+3] = rgbColor.A;
			}

			// ビットマップを書き込んで終了
			Marshal.Copy(imageBytes, 0, destData.Scan0, imageBytes.Length);
			colorBitmap.UnlockBits(destData);

			return colorBitmap;
		}
	}
}
