/*
 * Converts colors between RGB and HSV, with hue in degrees and saturation and value between 0 and
 * 1. FromRgb ignores alpha and returns an immutable HsvColor, and ToRgb turns one back into an
 * opaque Color by rounding each channel.
 */
using System;
using System.Drawing;

namespace Utilities
{
    /// <summary>
    /// HSV色空間の色 (H:0～360, S:0～1, V:0～1)
    /// </summary>
    public class HsvColor
    {
        /// <summary>
        /// 色相
        /// </summary>
        public float H { get; }
        /// <summary>
        /// 彩度
        /// </summary>
        public float S { get; }
        /// <summary>
        /// 明度
        /// </summary>
        public float V { get; }

        public HsvColor(float h, float s, float v)
        {
            H = h;
            S = s;
            V = v;
        }

        /// <summary>
        /// RGB → HSV
        /// </summary>
        public static HsvColor FromRgb(Color rgb)
        {
            float r = rgb.R / 255f, g = rgb.G / 255f, b = rgb.B / 255f;
            float max = Math.Max(r, Math.Max(g, b));
            float min = Math.Min(r, Math.Min(g, b));
            float d = max - min;

            float h = 0f;
            if (d > 0f)
            {
                // The formula depends on which channel is largest; for example, (255, 128, 0)
                // gives d = 1, (g - b) / d ≈ 0.502 and h ≈ 30.1.
                if (max == r) h = 60f * ((g - b) / d);
                else if (max == g) h = 60f * ((b - r) / d) + 120f;
                else h = 60f * ((r - g) / d) + 240f;
                // Only the red branch can go below zero (when b > g, down to -60), so adding 360
                // keeps the hue in 0 to 360.
                if (h < 0f) h += 360f;
            }
            // Greys (d = 0) keep hue 0, and black also gets saturation 0 instead of a division by
            // zero.
            var s = max > 0f ? d / max : 0f;
            return new HsvColor(h, s, max);
        }

        /// <summary>
        /// HSV → RGB
        /// </summary>
        public static Color ToRgb(HsvColor hsv)
        {
            var v = hsv.V;
            var c = v * hsv.S;
            // For hues 0 to 360, hp is the 60-degree sector from 0 to just under 6; the modulo
            // maps 360 back to 0.
            var hp = (hsv.H % 360f) / 60f;
            // x is the middle component; for example, H = 30, S = 1, V = 1 gives hp = 0.5, x = 0.5
            // and sector 0, so (r, g, b) = (1, 0.5, 0), which rounds to (255, 128, 0).
            var x = c * (1f - Math.Abs(hp % 2f - 1f));
            float r = 0f, g = 0f, b = 0f;
            switch ((int)hp)
            {
                case 0: r = c; g = x; break;
                case 1: r = x; g = c; break;
                case 2: g = c; b = x; break;
                case 3: g = x; b = c; break;
                case 4: r = x; b = c; break;
                default: r = c; b = x; break;
            }
            // m raises every channel by the same amount so that the largest one equals V.
            var m = v - c;
            return Color.FromArgb((int)Math.Round((r + m) * 255f), (int)Math.Round((g + m) * 255f), (int)Math.Round((b + m) * 255f));
        }
    }
}
