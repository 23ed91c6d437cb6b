/*
 * Simulates a 2D wave on a 300 by 300 grid to draw a ripple animation. Reset places two Gaussian
 * bumps, and Step advances the wave equation using three rotating buffers. GetImage and
 * GetColorImage each run stepLoop steps per call and then render the middle band of the grid into
 * a bitmap that is reused across calls. A step counter fades the picture out over the last 100
 * steps before stepMax, then restarts from Reset. Each call returns the same Bitmap instance and
 * redraws it on the next call.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;

namespace Utilities
{
    // 波紋エフェクト用. Javascript版からの移植Class.
    public class WaveSolver
    {
        /// <summary>
        /// 8bpp grayscale image, 300 wide by 150 high, reused by every GetImage call.
        /// </summary>
        private Bitmap bitmap;
        /// <summary>
        /// Created on the first GetColorImage call with the same size, then reused.
        /// </summary>
        private Bitmap colorBitmap;
        private bool invColor;
        private int stepCount;
        private float mul;

        /// <summary>
        /// Grid side length. It must stay a multiple of 4 so the 8bpp bitmap's rows carry no stride
        /// padding and the flat pixel copies in GetImage line up with its rows.
        /// </summary>
        private static int kWaveGrid = 300;
        private static int kWaveWidth = 100;

        private int valueIndex(int x, int y)
        {
            return y * kWaveGrid + x;
        }

        private int stepLoop = 3;
        private int stepMax = 1000;
        private float fadeOut = 1.0f;

        /// <summary>
        /// Displacement at the previous, current and next time step, stored row by row as x + y *
        /// kWaveGrid. Border cells are never written and stay 0, which pins the edges.
        /// </summary>
        private float[] _u_pre = new float[kWaveGrid * kWaveGrid];
        private float[] _u_cur = new float[kWaveGrid * kWaveGrid];
        private float[] _u_new = new float[kWaveGrid * kWaveGrid];

        public WaveSolver()
        {
            bitmap = new Bitmap(kWaveGrid, kWaveGrid / 2, PixelFormat.Format8bppIndexed);

            // isGray's initializer has already run at this point, so the palette is always
            // replaced with 256 gray levels, index i mapping to RGB(i,i,i).
            if (isGray)
            {
                var plt = bitmap.Palette;
                for (int i = 0; i < 256; ++i)
                {
                    plt.Entries[i] = Color.FromArgb(i, i, i);
                }
                bitmap.Palette = plt;
            }

            Reset();

            var dx = (1.0f * kWaveWidth) / (1.0f * kWaveGrid);
            var dt = 1.0f / 12.0f;
            var c = 2.0f;
            // The squared Courant factor (c dt / dx)^2. With dx = 100/300, dt = 1/12 and c = 2,
            // mul is 0.25, below the 0.5 limit for this explicit 2D scheme.
            mul = dt * dt * c * c / (dx * dx);
        }

        /// <summary>
        /// Chains to the default constructor first, so the palette and the initial bumps exist
        /// before these values override the defaults.
        /// </summary>
        public WaveSolver(bool inv, int bright, int step, int max) : this()
        {
            invColor = inv;
            brightValue = bright;
            stepLoop = step;
            stepMax = max;
        }

        bool isGray = true;
        int brightValue = 64;

        float Gauss(float x, float sigma)
        {
            // Peaks at x = 0 with value sigma / sqrt(2 pi). With sigma 3 and the factor of 20 used
            // in Reset, a bump tops out near 23.9.
            return (float)((1.0 / Math.Sqrt(2.0 * Math.PI)) * sigma * Math.Exp(-x * x / (2.0f * sigma * sigma)));
        }

        public void Reset()
        {
            // The two bumps are centred at (100, 100) and (200, 200).
            int w = kWaveGrid / 3;
            int h = kWaveGrid / 3;
            int w1 = kWaveGrid * 2 / 3;
            int h1 = kWaveGrid * 2 / 3;
            int len = kWaveGrid;
            for (int y = 1; y < kWaveGrid - 1; y++)
            {
                for (int x = 1; x < kWaveGrid - 1; x++)
                {
                    int i = x + y * len;
                    float v = 0.0f;

                    {
                        var dist = (float)Math.Sqrt(Math.Pow(x - w, 2) + Math.Pow(y - h, 2));
                        v += Gauss(dist, 3.0f) * 20.0f;
                    }

                    {
                        var dist = (float)Math.Sqrt(Math.Pow(x - w1, 2) + Math.Pow(y - h1, 2));
                        v += Gauss(dist, 3.0f) * 20.0f;
                    }

                    this._u_cur[i] = v;
                }
            }
            // Copying the same field into the previous buffer gives zero initial velocity, so the
            // bumps spread outward from rest.
            Array.Copy(this._u_cur, this._u_pre, this._u_cur.Length);
            Array.Copy(this._u_cur, this._u_new, this._u_cur.Length);
        }

        public void Step()
        {
            // Because of the post-increment, the reset happens on the call that finds stepCount
            // already at stepMax: the 1001st step with the default of 1000. That call still
            // advances one step after resetting.
            if (stepCount++ >= stepMax)
            {
                Reset();
                stepCount = 0;
            }

            int len = kWaveGrid;
            for (int y = 1; y < kWaveGrid - 1; y++)
            {
                for (int x = 1; x < kWaveGrid - 1; x++)
                {
                    int i = x + y * len;
                    float left = _u_cur[(x - 1) + y * len];
                    float right = _u_cur[(x + 1) + y * len];
                    float up = _u_cur[x + (y - 1) * len];
                    float down = _u_cur[x + (y + 1) * len];
                    float pre = _u_pre[i];
                    float cur = _u_cur[i];

                    // Central-difference update: new = 2 cur - pre + mul times the five-point
                    // Laplacian, which is the four neighbours minus 4 cur.
                    _u_new[i] = cur * 2.0f - pre + mul * (-4.0f * cur + left + right + up + down);
                }
            }

            // Rotating the three arrays advances time without copying or allocating. The oldest
            // buffer becomes the next write target.
            var tmp = _u_pre;
            _u_pre = _u_cur;
            _u_cur = _u_new;
            _u_new = tmp;
        }

        public Image GetImage()
        {
            for (int i = 0; i < stepLoop; i++)
            {
                Step();
            }

            //显示
            float fadeOut = Math.Max(0, Math.Min(1.0f, (stepMax - stepCount) / 100.0f));

            BitmapData bd = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format8bppIndexed);
            var bits = new byte[bitmap.Width * bitmap.Height];
            Marshal.Copy(bd.Scan0, bits, 0, bits.Length);
            // Skips a quarter of the grid, 22500 cells or 75 rows, so the 150 bitmap rows show
            // grid rows 75 to 224.
            int d = (kWaveGrid * kWaveGrid) / 4;
            for (int i = 0; i < bits.Length; i++)
            {
                float pr = _u_cur[d + i];
                // Height times brightValue times the fade factor, clamped to 0..255, so height 1.0
                // at brightness 64 with full fade gives 64 and troughs become 0. The fade factor
                // stays 1 until stepCount passes stepMax - 100 and reaches 0 at stepMax; at 950 of
                // 1000 it is 0.5.
                float prf = Math.Max(0, Math.Min(255, pr * brightValue * fadeOut));
                byte pri = (byte)prf;
                // invColor flips the gray level, so 64 becomes 191.
                bits[i] = (invColor) ? (byte)(255 - pri) : pri;
            }
            Marshal.Copy(bits, 0, bd.Scan0, bits.Length);
            bitmap.UnlockBits(bd);

            return bitmap;
        }

        public Image GetColorImage()
        {
            for (int i = 0; i < stepLoop; i++)
            {
                Step();
            }

            //显示
            float fadeOut = Math.Max(0, Math.Min(1.0f, (stepMax - stepCount) / 100.0f));

            // カラーは 32bpp のビットマップに描く (8bpp のグレーのパレットには色が残らない)
            if (colorBitmap == null) colorBitmap = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb);
            // Four bytes per pixel, in memory order blue, green, red, alpha.
            BitmapData bd = colorBitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            var bits = new byte[bitmap.Width * bitmap.Height * 4];
            Marshal.Copy(bd.Scan0, bits, 0, bits.Length);
            int d = (kWaveGrid * kWaveGrid) / 4;

            for (int i = 0; i < bits.Length; i += 4) // B,G,R,A
            {
                float pr = _u_cur[d + (i / 4)];
                float prf = Math.Max(0, Math.Min(255, pr * brightValue * fadeOut));
                // The clamped level is cast to byte before dividing, so v is the gray level scaled
                // to the range 0..1.
                var v = (byte)prf / 255d;
                // Hue and saturation come from the current system ActiveCaption colour, converted
                // through HsvColor for every pixel. Only the value channel follows the wave.
                var hsv = HsvColor.FromRgb(SystemColors.ActiveCaption);
                var clr = HsvColor.ToRgb(new HsvColor(hsv.H, hsv.S, (float)v));
                bits[i + 0] = clr.B;
                bits[i + 1] = clr.G;
                bits[i + 2] = clr.R;
                bits[i + 3] = clr.A;
            }

            Marshal.Copy(bits, 0, bd.Scan0, bits.Length);
            colorBitmap.UnlockBits(bd);

            return colorBitmap;
        }
    }
}
