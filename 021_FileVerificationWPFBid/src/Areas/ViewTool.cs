/*
 * Picks the view tool for a template file type. Each listed pair of enum members maps to the same
 * subclass, and any other type gets a base ViewTool. That base CreateCustTable does nothing, so no
 * custom table is drawn.
 */
using System.Runtime.CompilerServices;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using FileVerification.WPF.Bid.Common;
using FileVerification.WPF.Bid.ViewModel;
using System.Windows.Controls;
using FileVerification.WPF.Bid.Areas;
using System.Xml.Linq;

namespace FileVerification.WPF.Bid.Areas
{
	public class ViewTool
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ViewTool CreateViewTool(TemplateFileType templateFileType)
		{
			return templateFileType switch
			{
				TemplateFileType.Sj or TemplateFileType.设计文件 => new FileVerification.WPF.Bid.Areas.Sj.ViewTool_Sj(),
				TemplateFileType.IxreRa or TemplateFileType.建筑师负责制设计文件 => new FileVerification.WPF.Bid.Areas.IxreRa.ViewTool_IxreRa(),
				TemplateFileType.Kcsj or TemplateFileType.招标文件_广西_康采尔设计施工合并 => new FileVerification.WPF.Bid.Areas.Kcsj.ViewTool_Kcsj(),
				TemplateFileType.Pelterix or TemplateFileType.工程咨询标段采购监理_广西_南宁市 => new FileVerification.WPF.Bid.Areas.Pelterix.ViewTool_Pelterix(),
				_ => new ViewTool(),
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ViewTool()
		{
		}

		/// <summary>
		/// Subclasses override this to fill the grid; the base leaves it untouched.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void CreateCustTable(CustTableViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjEditInfo, Grid grid)
		{
		}
	}
}
