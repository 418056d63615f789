/*
 * Manages a project's attachment list. Rows can be added, filled with an uploaded PDF that is
 * copied into the project's attachment folder, previewed, or deleted together with their file.
 * Init sets FileInfoList from the current project, and the add, upload and delete methods all work
 * on that list. Each successful change rebuilds the attachment table in the Word editing view,
 * flags the project as changed and turns off file generation. Rows are matched by their Idx
 * string, and AddRow and OnDeleteRow keep these numbered from 1 upward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.Business.Interface;
using System.IO;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.Bid.ViewModel;

namespace FileVerification.WPF.Bid.ViewModel.Areas.FjJl
{
	public class AttachmentFileUploadViewModel_FjJl : AttachmentFileUploadViewModel
	{
		public AttachmentFileUploadViewModel_FjJl(IWindowManager windowManager, IMessageBoxService messageBoxService)
		: base(windowManager, messageBoxService)
		{
		}

		/// <summary>
		/// Must run before the row methods read FileInfoList. Only one attachment type is offered
		/// to choose from.
		/// </summary>
		public void Init()
		{
			this.FileInfoList = base.CurrentProjectInfo.AttachmentFileInfoList;
			this.FileTypeList = new List<string>
			{
				AttachmentType.其他附件.ToString()
			};
		}

		public override void ExecuteOpenFileDialog(string idx)
		{
			AttachmentFileInfo attachmentFileInfo = this.FileInfoList.FirstOrDefault((AttachmentFileInfo f) => f.Idx == idx);
			// An unknown idx returns at once, so the project is not flagged as changed.
			if (attachmentFileInfo == null)
			{
				return;
			}
			// The dialog filter offers only *.pdf files, and the filter is labelled with the row's
			// file type.
			string filePath = base.MessageBoxService.ShowOpenFileDialog(attachmentFileInfo.FileType.ToString() + "文件|*.pdf");
			if (!string.IsNullOrEmpty(filePath))
			{
				string text = base.CurrentProjectInfo.AttachmentDir;
				text += "\\";
				if (!Directory.Exists(text))
				{
					Directory.CreateDirectory(text);
				}
				// The name without its extension is checked against every row, this one included.
				// A file whose name is already listed is therefore refused, even when it is picked
				// again for the same row.
				if (this.FileInfoList.Any((AttachmentFileInfo f) => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
				{
					base.MessageBoxService.Warning("已存在同名文件");
					return;
				}
				else
				{
					FileInfo fileInfo = new FileInfo(filePath);
					// A zero-length file is refused before anything is deleted or copied.
					if (fileInfo.Length <= 0L)
					{
						base.MessageBoxService.Warning("该文件不可用，请使用修复工具修复文件后再次上传");
						return;
					}
					else
					{
						// The content check runs only for a .pdf extension. A file with any other
						// extension skips it.
						if (Path.GetExtension(filePath).ToLower() == ".pdf" && !FileHelper.IsPdfFile(filePath))
						{
							base.MessageBoxService.Warning("Pdf文件类型无效");
							return;
						}
						else
						{
							// A row that already holds a file has its old copy removed, once the new
							// file has passed the check, before the new one is copied in, so replacing a
							// file leaves no stray copy in the attachment folder.
							if (!string.IsNullOrWhiteSpace(attachmentFileInfo.FileName))
							{
								string path = base.CurrentProjectInfo.AttachmentDir + attachmentFileInfo.RelativePath;
								if (File.Exists(path))
								{
									FileHelper.DeleteFile(path);
								}
							}
							// The copy keeps the picked file's own name in the attachment folder,
							// which is why same-named files are refused above.
							FileHelper.FileCopy(filePath, text + Path.GetFileName(filePath));
							attachmentFileInfo.IsValueChange = true;
							attachmentFileInfo.FilePath = "./AttachmentData";
							// The format is stored without the dot and in upper case; for example,
							// report.pdf gives PDF, the form Preview compares against.
							attachmentFileInfo.FileFormat = Path.GetExtension(filePath).Trim(new char[]
							{
								'.'
							}).ToUpper();
							attachmentFileInfo.FileName = Path.GetFileNameWithoutExtension(filePath);
							attachmentFileInfo.CanChangeFileType = false;
							List<WordDataTable> table = new List<WordDataTable>
							{
								WordeEditVmBussBase.GetAttachFileTable(base.CurrentProjectInfo, "")
							};
							base.GetVM<WordEditViewModel>(false).WordEditView.UpdateTable(table);
						}
					}
				}
			}
			// Also reached when the dialog is cancelled with no file chosen, but not after any of
			// the warning returns above.
			base.CurrentProjectInfo.IsChangeed = true;
			base.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
		}

		public override void OnDeleteRow(string id)
		{
			if (base.MessageBoxService.YesNo("是否删除该附件？"))
			{
				AttachmentFileInfo attachmentFileInfo = this.FileInfoList.FirstOrDefault((AttachmentFileInfo x) => x.Idx == id);
				if (attachmentFileInfo != null)
				{
					string path = base.CurrentProjectInfo.AttachmentDir + attachmentFileInfo.RelativePath;
					if (File.Exists(path))
					{
						FileHelper.DeleteFile(path);
					}
					this.FileInfoList.Remove(attachmentFileInfo);
					// Renumbering from 1 keeps Idx values contiguous, so AddRow's Count + 1 stays
					// fresh. For example, deleting row 2 of 1,2,3 leaves 1,2, and the next added
					// row gets 3.
					int num = 1;
					foreach (AttachmentFileInfo attachmentFileInfo2 in this.FileInfoList)
					{
						attachmentFileInfo2.Idx = num.ToString();
						num++;
					}
					List<WordDataTable> table = new List<WordDataTable>
					{
						WordeEditVmBussBase.GetAttachFileTable(base.CurrentProjectInfo, "")
					};
					base.GetVM<WordEditViewModel>(false).WordEditView.UpdateTable(table);
					base.CurrentProjectInfo.IsChangeed = true;
					base.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
				}
			}
		}

		public override void Preview(AttachmentFileInfo file)
		{
			// The format is compared with dots trimmed and in upper case, so pdf, .pdf and PDF all
			// pass.
			if (file != null && file.FileName != null && file.FileFormat != null && file.FileFormat.Trim('.').ToUpper() == "PDF")
			{
				string text = base.CurrentProjectInfo.AttachmentDir + file.RelativePath;
				if (File.Exists(text))
				{
					PDFPreviewViewModel newVM = base.GetNewVM<PDFPreviewViewModel>(false);
					newVM.SetPdfPath("附件", text, true, false);
					base.WindowManager.ShowDialog(newVM, null, null);
					return;
				}
				base.MessageBoxService.Warning("附件不存在,请重新上传！");
				return;
			}
			base.MessageBoxService.Warning("请选择需要查看的附件！");
		}

		public override void AddRow()
		{
			// A new row has no FileName, so its first upload has no old file to delete.
			AttachmentFileInfo attachmentFileInfo = new AttachmentFileInfo();
			// Idx is the row count plus one; for example, 3 rows give 4. This stays unique only
			// because OnDeleteRow renumbers after each removal.
			attachmentFileInfo.Idx = (this.FileInfoList.Count<AttachmentFileInfo>() + 1).ToString();
			attachmentFileInfo.CanChangeFileType = true;
			attachmentFileInfo.IsValueChange = true;
			attachmentFileInfo.Operate = "删除";
			attachmentFileInfo.FileType = AttachmentType.其他附件;
			this.FileInfoList.Add(attachmentFileInfo);
			base.CurrentProjectInfo.IsChangeed = true;
			base.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
		}
	}
}
