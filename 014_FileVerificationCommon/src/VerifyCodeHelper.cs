/*
 * Draws a four-letter verification image and returns its text through an out parameter.
 * CreateVerifyCodeImage picks each letter with a cryptographic random generator, draws the letters
 * on a 200x60 white bitmap at random heights and crosses them with five random lines.
 * CreateVerifyCodeImageSouce turns that bitmap into a WPF ImageSource and frees the GDI handle
 * used in between.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Interop;
using System.Windows.Media;
using System.Runtime.InteropServices;
namespace FileVerification.Common
{
    public class VerifyCodeHelper
    {
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject", SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);
        public static Bitmap CreateVerifyCodeImage(out string code)
        {
            Bitmap bitMap = new Bitmap(200, 60);
            Graphics g = Graphics.FromImage(bitMap);
            g.FillRectangle(new SolidBrush(System.Drawing.Color.White), 0, 0, 200, 60);
            Font font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSerif, 48F, (System.Drawing.FontStyle.Bold), System.Drawing.GraphicsUnit.Pixel);
            Random r = new Random();
            string getString = "ABCDEFGHIJKLMNOPQURSTUVWXYZ";
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                for (int i = 0; i < 4; i++)
                {
                    string randomString = getString.Substring(NextSecureIndex(rng, getString.Length - 1), 1);
                    sb.Append(randomString);
                    // Letters sit 38 pixels apart starting at x = 0, with a vertical offset of 0
                    // to 14 pixels from the ordinary Random; only the choice of letter uses rng.
                    g.DrawString(randomString, font, new SolidBrush(System.Drawing.Color.Black), i * 38, (float)r.Next(0, 15));
                }
            }
            code = sb.ToString();
            System.Drawing.Pen p = new System.Drawing.Pen(new SolidBrush(System.Drawing.Color.Black), 2);
            for (int i = 0; i < 5; i++) g.DrawLine(p, new Point(r.Next(0, 199), r.Next(0, 59)), new Point(r.Next(0, 199), r.Next(0, 59)));
            return bitMap;
        }
        private static int NextSecureIndex(RandomNumberGenerator rng, int maxExclusive)
        {
            byte[] buffer = new byte[4];
            rng.GetBytes(buffer);
            // Reduces a random 32-bit value modulo maxExclusive, giving 0 to maxExclusive - 1; a
            // maxExclusive of zero throws DivideByZeroException.
            return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)maxExclusive);
        }
        public static ImageSource CreateVerifyCodeImageSouce(out string code)
        {
            string scode;
            var verifyCodeBitmap = VerifyCodeHelper.CreateVerifyCodeImage(out scode);
            // GetHbitmap creates a separate GDI bitmap that the managed Bitmap does not own.
            // CreateBitmapSourceFromHBitmap copies its pixels, which is why the handle can be
            // deleted right after.
            IntPtr ptr = verifyCodeBitmap.GetHbitmap();
            var imgSource = Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            if (!DeleteObject(ptr))//释放图片，否则将造成内存溢出
            {
                // The Win32Exception carries the last Win32 error, kept because the import sets
                // SetLastError.
                throw new System.ComponentModel.Win32Exception();
            }
            code = scode;
            return imgSource;
        }
    }
}
