/*
 * Renders a string as a QR code and shows it on an Image. The code is drawn into a 256x256
 * texture. A 222x222 block starting 17 pixels in is then copied into a second texture, which trims
 * 17 pixels from every side since 17 + 222 + 17 = 256, and is wrapped in a sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using ZXing.QrCode;
using ZXing;
public class Barcode : MonoBehaviour {

    public Texture2D encoded;
    public Texture2D encoded1;
    public Image scanImgae;

    public void UpdateQrCode (string QRString)
    {
        encoded = new Texture2D(256, 256);
        string text = QRString;

        // An empty string skips encoding, so the blank new texture is still cropped and shown.
        if (text != string.Empty)
        {
            var color32 = Encode(text, encoded.width, encoded.height);
            encoded.SetPixels32(color32);
            encoded.Apply();
        }


        encoded1 = new Texture2D(222, 222);
        encoded1.SetPixels(encoded.GetPixels(17, 17,222,222));
        encoded1.Apply();
        scanImgae.sprite = UnityEngine.Sprite.Create(encoded1, new Rect(0.0f, 0.0f, encoded1.width, encoded1.height), new Vector2(0, 0));

    }

    private static Color32[] Encode(string textForEncoding, int width, int height)
    {
        var writer = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions
            {
                Height = height,
                Width = width
            }
        };
        return writer.Write(textForEncoding);
    }
}
