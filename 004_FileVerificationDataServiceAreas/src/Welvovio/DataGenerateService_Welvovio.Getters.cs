/*
 * Reads single fields out of already-parsed project data. Most methods scan a list of
 * ProjectNumberInfo items for the first one whose WordFieldName equals a key from
 * ProtectedStrings.Get and return its Value. Others pick tables from ProjectTable or
 * ProjectSpecializedInfo lists by Code or Name, or remarks from TechReviewArticles by Group. The
 * methods keep no shared state, take their input as a parameter and can be called in any order.
 * GetIndustryCategory and GetApparatusNumber combine two field lookups, and GetProjectPhase maps
 * an enum to text; a null input list makes the LINQ calls throw ArgumentNullException.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using LiteDB;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace FileVerification.DataService.Areas.Welvovio
{
  /// <summary>
  /// 数据生成服务
  /// </summary>
  public partial class DataGenerateService_Welvovio : IDataGenerateService
  {
    /// <summary>
    /// 获取项目编号
    /// </summary>
    /// <returns></returns>
    public string GetProjectNumber(List<ProjectNumberInfo> docItems)
    {
      // Returns the Value of the first matching item in list order, or null when the list is empty
      // or nothing matches; later items with the same field name are ignored.
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108450)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 获取中文名称
    /// </summary>
    /// <returns></returns>
    public string GetChineseName(List<ProjectNumberInfo> docItems)
    {
      // Either of two field names is accepted, and whichever matching item comes first in the list
      // wins, regardless of which key is tested first in the condition.
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108474) || x.WordFieldName == ProtectedStrings.Get(108498)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 获取英文名称
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public string GetEnglishName(List<ProjectNumberInfo> docItems)
    {
      // GetProjectName, GetUnitSpecialty, GetProfessionalCompletionDate, GetStageDuration,
      // GetDesignSituation and GetRemarksExplain test this same key, so for one list they all
      // return this same value.
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108522)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 获取工业分类
    /// </summary>
    /// <returns></returns>
    public string GetIndustryCategory(List<ProjectNumberInfo> docItems)
    {
      string industryCategory = docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108546)).Select(x => x.Value).FirstOrDefault();
      // A missing item and a blank or whitespace-only value both come back as an empty string
      // rather than null.
      if (string.IsNullOrWhiteSpace(industryCategory))
      {
        return string.Empty;
      }
      // This is the field that GetFineSpecialty reads. Only whether such an item exists matters
      // here, not its value.
      bool isModelExist = docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108570)).Any();
      if (!isModelExist)
      {
        return industryCategory;
      }
      // With that item present, the value survives only if it equals ProtectedStrings.Get(2362);
      // any other value, such as "X", turns into an empty string.
      return industryCategory == ProtectedStrings.Get(2362) ? ProtectedStrings.Get(2362) : string.Empty;
    }

    /// <summary>
    /// 获取阶段
    /// </summary>
    /// <returns></returns>
    public string GetProjectPhase(ProjectPhaseType? phase)
    {
      // A null phase yields null, while a non-null phase that the switch does not handle yields an
      // empty string.
      if (phase == null)
      {
        return null;
      }
      bool isReview = false;
      // Both review phases are folded onto their base design phase so the switch needs no extra
      // cases; the flag keeps track of the prefix to add afterwards.
      if (phase == ProjectPhaseType.BasicDesignReview || phase == ProjectPhaseType.DetailDesignReview)
      {
        isReview = true;
        phase = phase == ProjectPhaseType.BasicDesignReview ? ProjectPhaseType.BasicDesign : ProjectPhaseType.DetailDesign;
      }
      string projectPhase;
      // Feasibility and OptionStudy share one text, and BasicDesign is built from three joined
      // pieces. Every other phase, including any added to the enum later, falls to the empty
      // default.
      switch (phase)
      {
        case ProjectPhaseType.Feasibility:
        case ProjectPhaseType.OptionStudy:
          projectPhase = ProtectedStrings.Get(108594);
          break;
        case ProjectPhaseType.BasicDesign:
          projectPhase = ProtectedStrings.Get(108618) + ProtectedStrings.Get(4810) + ProtectedStrings.Get(108650);
          break;
        case ProjectPhaseType.DetailDesign:
          projectPhase = ProtectedStrings.Get(108682);
          break;
        default:
          projectPhase = string.Empty;
          break;
      }

      // Example: DetailDesignReview becomes DetailDesign and gets ProtectedStrings.Get(108682),
      // which is then prefixed with Get(108714) and Get(2362); plain DetailDesign returns only
      // Get(108682).
      if (isReview)
      {
        projectPhase = ProtectedStrings.Get(108714) + ProtectedStrings.Get(2362) + projectPhase;
      }

      return projectPhase;
    }

    /// <summary>
    /// 获取装置编号
    /// </summary>
    /// <returns></returns>
    public string GetApparatusNumber(List<ProjectNumberInfo> docItems)
    {
      string apparatusNumber = docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108738)).Select(x => x.Value).FirstOrDefault();
      // A blank number ends the lookup before the model field is checked.
      if (string.IsNullOrWhiteSpace(apparatusNumber))
      {
        return string.Empty;
      }
      // Existence is tested first, so a model item that is present with a null Value still takes
      // the concatenation path; C# treats the null as empty, leaving the number followed by the
      // separator.
      bool isModelExist = docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108762)).Any();
      if (!isModelExist)
      {
        return apparatusNumber;
      }
      string model = docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108762)).Select(x => x.Value).FirstOrDefault();
      // The result is the number, then the separator ProtectedStrings.Get(108786), then the first
      // model value. For example, number "A" with model "B" gives "A" + separator + "B".
      return apparatusNumber + ProtectedStrings.Get(108786) + model;
    }

    /// <summary>
    /// 获取工艺专业
    /// </summary>
    /// <returns></returns>
    public List<string> GetTechSpecialty(List<ProjectSpecializedRowInfo> tableInfos)
    {
      // Keeps the rows whose TabRows entry under Get(109066) equals Get(600) and returns their
      // Get(108682) column values in row order; the result is empty when no row matches.
      return tableInfos.Where(x => x.TabRows[ProtectedStrings.Get(109066)].Value == ProtectedStrings.Get(600))
                       .Select(x => new
                       {
                         Specialty = x.TabRows[ProtectedStrings.Get(108618)].Value + ProtectedStrings.Get(4810) + x.TabRows[ProtectedStrings.Get(108650)].Value,
                         Name = x.TabRows[ProtectedStrings.Get(108682)].Value
                       })
                       .Select(x => x.Name).ToList();
    }

    /// <summary>
    /// 专业
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public string GetSpecialty(List<ProjectNumberInfo> docItems)
    {
      // Reads the same field as GetIndustryCategory but returns it raw: null when missing, with no
      // blank or model checks.
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108546)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 初版日期
    /// </summary>
    /// <param name="tableInfos"></param>
    /// <returns></returns>
    public IEnumerable<string> GetFirstDate(List<ProjectSpecializedInfo> tableInfos)
    {
      // Each table with the given name becomes a one-entry dictionary that maps its first row's
      // Value to its Footer. After flattening, only footers whose key equals Get(2362) remain. The
      // query is deferred, so it reruns each time the result is enumerated. A table with empty
      // Rows gives a null key, which the dictionary initializer rejects with ArgumentNullException
      // during enumeration.
      return tableInfos.Where(x => x.Name == ProtectedStrings.Get(108570)).Select(x => new Dictionary<string, string>
      {
        {x.Rows.Select(n=>n.Value).FirstOrDefault(),x.Footer}
      }).SelectMany(x => x).Where(x => x.Key == ProtectedStrings.Get(2362)).Select(x => x.Value);
    }

    /// <summary>
    /// 审核日期
    /// </summary>
    /// <param name="tableInfos"></param>
    /// <returns></returns>
    public IEnumerable<string> GetCheckDate(List<ProjectSpecializedInfo> tableInfos)
    {
      // Same shape as GetFirstDate, but it selects tables by a name that GetInputFile also
      // accepts.
      return tableInfos.Where(x => x.Name == ProtectedStrings.Get(13130)).Select(x => new Dictionary<string, string>
      {
        {x.Rows.Select(n=>n.Value).FirstOrDefault(),x.Footer}
      }).SelectMany(x => x).Where(x => x.Key == ProtectedStrings.Get(2362)).Select(x => x.Value);
    }

    /// <summary>
    /// 提出日期
    /// </summary>
    /// <param name="tableInfos"></param>
    /// <returns></returns>
    public IEnumerable<string> GetProposedDate(List<ProjectSpecializedInfo> tableInfos)
    {
      // Same shape as GetFirstDate, again with a name that GetInputFile also accepts.
      return tableInfos.Where(x => x.Name == ProtectedStrings.Get(86468)).Select(x => new Dictionary<string, string>
      {
        {x.Rows.Select(n=>n.Value).FirstOrDefault(),x.Footer}
      }).SelectMany(x => x).Where(x => x.Key == ProtectedStrings.Get(2362)).Select(x => x.Value);
    }

    /// <summary>
    /// 细分专业
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public string GetFineSpecialty(List<ProjectNumberInfo> docItems)
    {
      // Returns the field whose presence GetIndustryCategory checks, or null.
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108570)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 工程名称
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public string GetProjectName(List<ProjectNumberInfo> docItems)
    {
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108522)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 共现装置关系
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public string GetCommonFaultRelationship(List<ProjectNumberInfo> docItems)
    {
      // First matching value, or null.
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(94838)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 单位专业
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public string GetUnitSpecialty(List<ProjectNumberInfo> docItems)
    {
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108522)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 专业完成日期
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public string GetProfessionalCompletionDate(List<ProjectNumberInfo> docItems)
    {
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108522)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 阶段工期
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public string GetStageDuration(List<ProjectNumberInfo> docItems)
    {
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108522)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 设计情况
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public string GetDesignSituation(List<ProjectNumberInfo> docItems)
    {
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108522)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 管控重点清单备注说明
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public string GetRemarksExplain(List<ProjectNumberInfo> docItems)
    {
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108522)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 文件类型
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public List<AttachmentFileInfo> GetDeliverableFile(List<AttachmentFileInfo> docItems)
    {
      // Returns a new list of only the UploadedOtherFile attachments in input order; it is empty,
      // not null, when none match.
      return docItems.Where(x => x.FileType == AttachmentType.UploadedOtherFile).ToList();
    }

    /// <summary>
    /// 输入文件一览表
    /// </summary>
    /// <param name="tableInfos"></param>
    /// <returns></returns>
    public List<ProjectSpecializedInfo> GetInputFile(List<ProjectTable> tableInfos)
    {
      // Flattens the Table entries of every table with code Get(108786) and keeps the values whose
      // Name is one of three names, so the result can mix entries from several tables.
      return tableInfos.Where(x => x.Code == ProtectedStrings.Get(108786)).SelectMany(x => x.Table.Select(n => n.Value).Where(j => j.Name == ProtectedStrings.Get(13130) || j.Name == ProtectedStrings.Get(86400) || j.Name == ProtectedStrings.Get(86468))).ToList();
    }

    /// <summary>
    /// 交付物清单
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public string GetDeliverable(List<ProjectNumberInfo> docItems)
    {
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108546)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 参考文件
    /// </summary>
    /// <param name="tableInfos"></param>
    /// <returns></returns>
    public string GetReferenceFile(List<ProjectTable> tableInfos)
    {
      // Searches every table with this code in order and returns the Value of the first entry
      // named Get(108886), or null when no table or entry matches. GetReferenceFileSheet returns
      // the whole table for the same code.
      return tableInfos.Where(x => x.Code == ProtectedStrings.Get(108866)).Select(x => x.Value).SelectMany(x => x.Table.Select(n => n.Value).Where(n => n.Name == ProtectedStrings.Get(108886)).Select(n => n.Value)).FirstOrDefault();
    }

    /// <summary>
    /// 生产总目标
    /// </summary>
    /// <param name="tableInfos"></param>
    /// <returns></returns>
    public string GetProductionTarget(List<ProjectTable> tableInfos)
    {
      // Same pattern as GetReferenceFile with a different table code, reading the entry named
      // Get(108522).
      return tableInfos.Where(x => x.Code == ProtectedStrings.Get(108906)).Select(x => x.Value).SelectMany(x => x.Table.Select(n => n.Value).Where(n => n.Name == ProtectedStrings.Get(108522)).Select(n => n.Value)).FirstOrDefault();
    }

    /// <summary>
    /// 产品特征
    /// </summary>
    /// <param name="tableInfos"></param>
    /// <returns></returns>
    public string GetProductCharacteristics(List<ProjectTable> tableInfos)
    {
      // Same pattern as GetProductionTarget, only with a different table code.
      return tableInfos.Where(x => x.Code == ProtectedStrings.Get(108926)).Select(x => x.Value).SelectMany(x => x.Table.Select(n => n.Value).Where(n => n.Name == ProtectedStrings.Get(108522)).Select(n => n.Value)).FirstOrDefault();
    }

    /// <summary>
    /// 装置外联
    /// </summary>
    /// <param name="tableInfos"></param>
    /// <returns></returns>
    public string GetApparatusExternal(List<ProjectTable> tableInfos)
    {
      // Same pattern as GetProductionTarget, only with a different table code.
      return tableInfos.Where(x => x.Code == ProtectedStrings.Get(108946)).Select(x => x.Value).SelectMany(x => x.Table.Select(n => n.Value).Where(n => n.Name == ProtectedStrings.Get(108522)).Select(n => n.Value)).FirstOrDefault();
    }

    /// <summary>
    /// 工艺学科备注
    /// </summary>
    /// <param name="techReviewArticles"></param>
    /// <returns></returns>
    public string GetTechDisciplineRemarks(List<TechReviewArticles> techReviewArticles)
    {
      // Returns the Remark of the first article in the group, or null when there is none.
      return techReviewArticles.Where(x => x.Group == ProtectedStrings.Get(49262)).Select(x => x.Remark).FirstOrDefault();
    }

    /// <summary>
    /// 要求外委的工作
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public string GetOutsourcedWork(List<ProjectNumberInfo> docItems)
    {
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(108966)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 数字化交付
    /// </summary>
    /// <param name="tableInfos"></param>
    /// <returns></returns>
    public ProjectTable GetDigitalDelivery(List<ProjectTable> tableInfos)
    {
      // Returns the whole first table with this code, or null when none exists.
      return tableInfos.Where(x => x.Code == ProtectedStrings.Get(108986)).FirstOrDefault();
    }

    /// <summary>
    /// 参考文件表
    /// </summary>
    /// <param name="tableInfos"></param>
    /// <returns></returns>
    public ProjectTable GetReferenceFileSheet(List<ProjectTable> tableInfos)
    {
      // This code is the same one GetReferenceFile searches inside.
      return tableInfos.Where(x => x.Code == ProtectedStrings.Get(108866)).FirstOrDefault();
    }

    /// <summary>
    /// 专业间接口信息
    /// </summary>
    /// <param name="techReviewArticles"></param>
    /// <returns></returns>
    public string GetSpecialtyInterfaceInformation(List<TechReviewArticles> techReviewArticles)
    {
      // Same lookup as GetTechDisciplineRemarks, run against a different group.
      return techReviewArticles.Where(x => x.Group == ProtectedStrings.Get(98208)).Select(x => x.Remark).FirstOrDefault();
    }

    /// <summary>
    /// 专业外部关联
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public string GetOutsourcedWorkRemarks(List<ProjectNumberInfo> docItems)
    {
      // First matching value, or null.
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(109006)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 专业内部要求
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public string GetProfessionalInternalRequirements(List<ProjectNumberInfo> docItems)
    {
      // First matching value, or null.
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(109026)).Select(x => x.Value).FirstOrDefault();
    }

    /// <summary>
    /// 专业外部要求
    /// </summary>
    /// <param name="docItems"></param>
    /// <returns></returns>
    public string GetProfessionalExternalRequirements(List<ProjectNumberInfo> docItems)
    {
      // First matching value, or null.
      return docItems.Where(x => x.WordFieldName == ProtectedStrings.Get(109046)).Select(x => x.Value).FirstOrDefault();
    }
  }
}
