/*
 * Contract for the template editing view: load a template or bid template document, refresh the
 * chapter, bid, field and table lists, save to the document, detect changes, and attach header and
 * footer settings to a TX Text Control formatted-text target.
 */
using FileVerification.Model;
using System.Collections.Generic;

namespace FileVerification.CustomTemplate.IView
{
	public interface ITemplateEditView
	{
		void InitTemplateWord(TemplateFileInfo templateFileInfo);
		/// <summary>
		/// Receives both the new chapter list and the previous one.
		/// </summary>
		void RefreshChapter(IList<WordTemplateConfigInfo> chapterList,IList<WordTemplateConfigInfo> oldChapterList);
		void RefreshBidChapter(IList<FileVerification.Model.ValidateInfo> bidFields);
		void RefreshFieldList(IList<ValidateInfo> fieldList,Dictionary<string, string> selectValueChangeDic);
		void RefreshTableList(IList<ProjectTable> tableList);
		//将数据保存到doc
		void SaveDocument(out Dictionary<decimal, string> containWordFieldNames, out Dictionary<decimal, string> containEditTables);
		bool IsWordContentChanged();

		void InitBidTemplateWord();

		/// <summary>
		/// 添加文档页眉页脚设置
		/// </summary>
		void AddHerderAndFooter(string headerFooterId,TXTextControl.IFormattedText textControl);
	}
}
