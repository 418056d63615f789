// Example for the README: runs 019's ProjectManage as a host would, over a tender package and bidder packages of
// one's own, with the shipped rules (Config/TenderParams.xml) and settings (appsettings.json: temp folder, the URL
// check at 127.0.0.1:8080, which stubs/UrlCheckServer stands in for). The checks are polled, as they are meant to
// be, until every bidder's items have a result or ten rounds have passed; each bidder's results are then printed.
// Arguments: the tender package (施工电子招标正文/…ZB.xml and …ZB.pdf), then one package a bidder
// (施工电子投标正文/…TB.xml and …TB.pdf, and the bill 工程量清单/<file>.xml, whose 投标-投标总价 Project reads).
using System;
using System.Linq;
using BidVerificationCore.ProjectManage;

namespace CheckItemsExample
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (var manage = new ProjectManage(args[0], args.Skip(1).ToList()))
            {
                manage.Init(Console.WriteLine);
                var info = manage.CheckBidFile();
                for (int round = 1; round < 10 && !manage.IsCheckFinished; round++)
                {
                    info = manage.CheckBidFile();
                }
                Console.WriteLine(info.ProjectName + " " + info.ProjectCode + " " + info.EvaluationMethod + (manage.IsCheckFinished ? "" : " (still checking)"));
                foreach (var company in info.TenderCompanyInfos)
                {
                    foreach (var item in company.VerificationItems)
                    {
                        foreach (var result in item.ResponseInfoChilds)
                        {
                            Console.WriteLine(company.TenderCompany + "\t" + item.Title + "\t" + (result.IsSuccess ? "符合" : "不符合") + "\t" + result.Message);
                        }
                    }
                }
            }
        }
    }
}
