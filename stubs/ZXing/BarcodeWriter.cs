// Stands in for ZXing's Unity writer (ZXing.BarcodeWriter returning Color32[]), on top of the real ZXing.Net package.
using ZXing.Common;
using ZXing.Rendering;
using UnityEngine;

namespace ZXing
{
    /// <summary>Encodes with ZXing.Net and returns width*height pixels in Texture2D.SetPixels32 order.</summary>
    public class BarcodeWriter : BarcodeWriter<Color32[]>
    {
        public BarcodeWriter() { Renderer = new Color32Renderer(); }
    }

    /// <summary>Set bits black, others white; row 0 of the result is the bottom row of the image.</summary>
    public class Color32Renderer : IBarcodeRenderer<Color32[]>
    {
        static readonly Color32 Black = new Color32(0, 0, 0, 255), White = new Color32(255, 255, 255, 255);

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content) { return Render(matrix, format, content, null); }

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            int w = matrix.Width, h = matrix.Height;
            var pixels = new Color32[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    pixels[y * w + x] = matrix[x, h - 1 - y] ? Black : White;
            return pixels;
        }
    }
}
