/*
 * Decides the sealed-bid check from configuration and, for two evaluation methods, from whether
 * the bid's jpg and bmp images are grayscale. When the Client flag is false, the result stays
 * pending for evaluator confirmation. With the flag set, other evaluation methods pass without
 * scanning. For the two named methods, a call made while Init is false and the Init setting is
 * true only sets Init and returns an in-progress result, so a later call does the scan. The scan
 * fails and lists every non-grayscale image found under TenderSavePath.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;

namespace BidVerificationCore.CheckItems
{
    public class SealedBidCheckItem : CheckItem
    {
        public SealedBidCheckItem()
        {

        }

        public SealedBidCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        {
        }

        public override ResponseInfoDto Check()
        {
            // This pending result is what gets returned when the Client setting is false.
            ResponseInfoDto responseInfo = GetResponseInfo("", "待评委确认", true, null, CheckStatus.Pending);
            if (ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Client"]))
            {
                if (Project.EvaluationMethod.Contains("综合评估法2025版") || Project.EvaluationMethod.Contains("综合评估法方法A"))
                {
                    // Init persists on the instance, so only the first such call returns early and
                    // every later call goes straight to the scan.
                    if (!Init && ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Init"]))
                    {
                        Init = true;
                        responseInfo = GetResponseInfo("", "检查中...", false, null, CheckStatus.Progress);
                        SetResponseDetails(responseInfo, "", true);
                        return responseInfo ?? new ResponseInfoDto();
                    }

                    var fileList = new List<string>();
                    var bPass = false;
                    //查找目录下所有的jpg和bmp图片
                    var images = Directory.GetFiles(Project.TenderSavePath, "*.*", SearchOption.AllDirectories);
                    foreach (var image in images)
                    {
                        // Lowercasing lets ".JPG" match, while other formats such as .png are
                        // skipped entirely.
                        switch (Path.GetExtension(image).ToLower())
                        {
                            case ".jpg":
                            case ".bmp":
                                var bGray = ImageSharpProcessor.IsGrayscaleByThumbnail(image, 55, 50);
                                // bPass true means at least one image is not grayscale, and that
                                // fails the check: with three images of which one is in colour,
                                // bPass becomes true and fileList holds that one name.
                                bPass |= !bGray;
                                if (!bGray)
                                {
                                    fileList.Add(Path.GetFileName(image));
                                }
                                break;
                        }
                    }
                    // If no jpg or bmp files exist, bPass stays false and the check passes.
                    if (bPass)
                    {
                        responseInfo = GetResponseInfo("", $"投标文件章节中图片不为黑白图片：\r\n{string.Join("\r\n", fileList)}",
                            false, null);
                        SetResponseDetails(responseInfo, "", true);
                        return responseInfo ?? new ResponseInfoDto();
                    }
                    else
                    {
                        responseInfo = GetResponseInfo("", $"通过", true, null);
                        SetResponseDetails(responseInfo, "", true);
                        return responseInfo ?? new ResponseInfoDto();
                    }
                }
                else
                {
                    // Evaluation methods other than the two named ones pass without any image
                    // scan.
                    responseInfo = GetResponseInfo("", $"通过", true, null);
                    SetResponseDetails(responseInfo, "", true);
                    return responseInfo ?? new ResponseInfoDto();
                }
            }
            // This line is reached only when the Client setting is false.
            SetResponseDetails(responseInfo, "", true);
            return responseInfo ?? new ResponseInfoDto();
        }
    }
}
