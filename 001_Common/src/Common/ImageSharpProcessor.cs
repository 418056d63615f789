/*
 * Converts images to grayscale through Magick.NET and decides whether an image is effectively
 * grayscale. Each path-based method loads the file into a MagickImage and disposes it when done.
 * The thumbnail check shrinks the loaded image and then hands it to the pixel check. The pixel
 * check runs two filters in order: a cheap comparison of per-channel standard deviations, then a
 * scan of every pixel that rejects on the first strongly colored one.
 */
using System;
using System.Linq;
using ImageMagick;

namespace Common
{
    public class ImageSharpProcessor
    {

        /// <summary>
        /// 转为灰度图像并输出本地
        /// </summary>
        /// <param name="inputPath">原图地址</param>
        /// <param name="outputPath">输出地址</param>
        public static void ConvertToGrayscale(string inputPath, string outputPath)
        {
            using (var image = new MagickImage(inputPath))
            {
                image.Grayscale();
                // The grayscale result is written to a separate path, so the source file is left
                // unchanged.
                image.Write(outputPath);
            }
        }

        /// <summary>
        /// 转为灰度图像并覆盖原图
        /// </summary>
        /// <param name="imagePath">原图地址</param>
        public static void ConvertAndOverwrite(string imagePath)
        { 
            using (var image = new MagickImage(imagePath))
            {
                image.Grayscale();
                // The constructor has already read the whole image into memory, so writing back to
                // the same path replaces the original with the converted pixels.
                image.Write(imagePath);
            }
        }

        /// <summary>
        /// 检测是否是灰度图像（原理复杂一点）
        /// 通过比较各颜色通道的标准差进行检测，建议tolerance取40-80
        /// </summary>
        /// <param name="image">待检测图像</param>
        /// <param name="tolerance">精度，精度范围越大，则检测范围就越大，-- 范围 0-255</param>
        /// <returns></returns>
        public static bool IsGrayscaleByPixels(MagickImage image, byte tolerance = 50)
        {
            // 快速识别明确灰度的图像
            if (image.ColorSpace == ColorSpace.Gray) {
                return true; // 原始为灰度色彩空间视为灰度
            }

            var stats = image.Statistics();

            // A channel that the statistics do not report counts as a deviation of 0 instead of
            // throwing.
            var rStdDev = stats.GetChannel(PixelChannel.Red)?.StandardDeviation ?? 0;
            var gStdDev = stats.GetChannel(PixelChannel.Green)?.StandardDeviation ?? 0;
            var bStdDev = stats.GetChannel(PixelChannel.Blue)?.StandardDeviation ?? 0;
            // This is the spread between the most and least varying channels. For example,
            // deviations of 30, 45 and 35 give 45 − 30 = 15, which passes the default tolerance of
            // 50.
            var maxColorDifference = new[] { rStdDev, gStdDev, bStdDev }.Max() - new[] { rStdDev, gStdDev, bStdDev }.Min();

            // 通道差异小于阈值判定为灰度
            if (maxColorDifference > tolerance)
            {
                return false;
            }

            // 逐像素比较通道值，单色或各通道变化相近的彩色图像同样需要识别为彩色
            var pixelTolerance = tolerance * (double)Quantum.Max / 255.0;
            // pixelTolerance rescales the 0–255 tolerance to the quantum range. On a Q16 build,
            // where Quantum.Max is 65535, the default 50 becomes 12850.
            using (var pixels = image.GetPixels())
            {
                foreach (var pixel in pixels)
                {
                    var color = pixel.ToColor();
                    if (color == null)
                    {
                        continue;
                    }
                    double r = color.R, g = color.G, b = color.B;
                    // Takes the largest pairwise difference among R, G and B. In 8-bit terms,
                    // (200, 180, 190) gives 20 and stays within a tolerance of 50.
                    if (Math.Max(Math.Abs(r - g), Math.Max(Math.Abs(g - b), Math.Abs(r - b))) > pixelTolerance)
                    {
                        // One pixel over the limit is enough to classify the whole image as color,
                        // so the scan stops here.
                        return false;
                    }
                }
            }

            // Reached only when every readable pixel stayed within tolerance.
            return true;
        }

        /// <summary>
        /// 使用缩略法检测是否是灰度图像
        /// 通过缩小图像进行检测，如果检测效率不满足需要，减小thumbnailSize的值以加速完成
        /// </summary>
        /// <param name="imagePath">待检测图像地址</param>
        /// <param name="tolerance">精度，精度范围越大，则检测范围就越大，-- 默认阈值10</param>
        /// <param name="thumbnailSize">缩小图像的像素，建议50-100</param>
        /// <returns></returns>
        public static bool IsGrayscaleByThumbnail(string imagePath, byte tolerance = 10, int thumbnailSize = 50)
        {

            using (var image = new MagickImage(imagePath))
            {
                // 快速识别明确灰度的图像
                if(image.ColorSpace == ColorSpace.Gray){
                    return true;// 原始为灰度色彩空间视为灰度
                }

                // Shrinking first cuts the number of pixels the per-pixel loop must visit, trading
                // some precision for speed.
                image.Resize((uint)thumbnailSize, (uint)thumbnailSize);
                return IsGrayscaleByPixels(image ,tolerance);
            }

        }
    }
}
