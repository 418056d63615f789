/*
 * Manages the attachment grid of the current project: Init fills the rows and the type choices,
 * ExecuteOpenFileDialog copies a chosen file into CurrentProjectInfo.AttachmentDir and updates its
 * row, AddRow and OnDeleteRow add and remove rows, Preview opens a viewer, and CheckGclqd
 * validates a bill-of-quantities XML file against the project's own fields. Rows are identified by
 * Idx, a 1-based string that AddRow and OnDeleteRow keep in step with row position. After a change
 * that succeeds, the project is marked changed and GenerateBidderFileViewModel.IsCanGenrateFile is
 * cleared, so the bidder file has to be generated again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FileVerification.Business;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Buss;
using Caliburn.Micro;
using System.IO;
using FileVerification.Business.Interface;
using System.Xml;
using System.Xml.Linq;
using System.Text;
using FileVerification.EnvironmentUtil;
using Ciac.EbidFile;
using Ciac.EbidFile.Config;
using Ciac.EbidFile.EnumClass;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix
{
	public class AttachmentFileUploadViewModel_Pelterix : AttachmentFileUploadViewModel
	{
		/// <summary>
		/// Set once in the constructor and appended to the sub-directory path in
		/// ImportBillOfQuantitiesFile, so the copied bill file sits beside that directory and not
		/// inside it.
		/// </summary>
		private string billAttachmentSuffix;

		public AttachmentFileUploadViewModel_Pelterix(IWindowManager windowManager, IMessageBoxService messageBoxService)
			: base(windowManager, messageBoxService)
		{
			billAttachmentSuffix = "_附件.html";
		}

		/// <summary>
		/// 初始化页面
		/// </summary>
		public void Init()
		{
			// The grid's rows come from the current project's attachment list.
			FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
			//如果是无工程量清单文件
			if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == WordFiledMapCache.GetWordFiledNameByPathName("工程量清单文件存在情况") && x.Value == "999_不分离"))
			{
				// Only the plain attachment type is offered when the project field found through
				// WordFiledMapCache holds "999_不分离".
				FileTypeList = new List<string> {
					AttachmentType.附件.ToString()
				};
			}
			else
			{
				// The third entry is a plain label, not an AttachmentType name;
				// ExecuteOpenFileDialog matches it through FileTypeStr and then stores the row as
				// AttachmentType.XML工程量清单文件.
				FileTypeList = new List<string> {
					AttachmentType.附件.ToString(),
					AttachmentType.工程量清单.ToString(),
					"XML工程量清单数君模糊导入"
				};
			}

		}

		/// <summary>
		/// Each early return skips the closing two lines that mark the project changed. A cancelled
		/// dialog does not skip them, and neither does a return from ImportBillOfQuantitiesFile.
		/// </summary>
		public override void ExecuteOpenFileDialog(string idx)
		{
			var file = FileInfoList.FirstOrDefault(f => f.Idx == idx);
			if (file == null)
			{
				return;
			}
			// The fuzzy XML import is recognised by its label text, because it has no entry in
			// AttachmentType.
			if (file.FileTypeStr == "XML工程量清单数君模糊导入")
			{
				var filePath = MessageBoxService.ShowOpenFileDialog(file.FileTypeStr + "文件");

				if (!string.IsNullOrEmpty(filePath))
				{
					var fileSaveDir = CurrentProjectInfo.AttachmentDir;
					// The trailing backslash makes the later concatenation with the file name land
					// inside the directory.
					fileSaveDir += @"\";
					if (!Directory.Exists(fileSaveDir))
					{
						Directory.CreateDirectory(fileSaveDir);
					}

					// Names are compared without extensions, so a.pdf and a.docx clash. Picking
					// again the file a row already holds is rejected as well.
					if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
					{
						MessageBoxService.Warning("附件名称已经存在");
						return;
					}

					FileInfo src = new FileInfo(filePath);

					// Empty files are rejected before anything on disk is touched.
					if (src.Length <= 0)
					{
						MessageBoxService.Warning("该文件内容为空请检查！");
						return;
					}

					// A row that already holds a file has that copy deleted before the new one is
					// written. A row with no name has nothing to delete.
					if (!string.IsNullOrWhiteSpace(file.FileName))
					{
						string oldfile = CurrentProjectInfo.AttachmentDir + file.RelativePath;
						if (File.Exists(oldfile))
						{
							FileHelper.DeleteFile(oldfile);
						}
					}

					Path.GetExtension(filePath);
					// The copy keeps the source file's name.
					FileHelper.FileCopy(filePath, fileSaveDir + Path.GetFileName(filePath));

					file.IsValueChange = true;
					file.FilePath = @"/0/";
					// Example: C:\x\清单.xml gives ".xml", then "xml", then "XML".
					file.FileFormat = Path.GetExtension(filePath).Trim(new[] { '.' }).ToUpper();
					file.FileName = Path.GetFileNameWithoutExtension(filePath);
					// Once a file is attached, the row's type can no longer be changed in the
					// grid.
					file.CanChangeFileType = false;
					file.FileType = AttachmentType.XML工程量清单文件;
				}
			}
			else if (file.FileType == AttachmentType.工程量清单)
			{
				// The count includes the current row. With rows 1 and 3 both of the bill type, the
				// count is 2, and choosing a file in either row only shows the warning.
				if (FileInfoList.Count(f => f.FileType == AttachmentType.工程量清单) > 1)
				{
					MessageBoxService.Warning("附件已经存在一个【表格工程量清单】类型的文件");
					return;
				}

				ImportBillOfQuantitiesFile(file);
			}
			else
			{
				// Every other type shares the same checks as the XML branch, plus the PDF check
				// below, and it also refreshes the Word table.
				var filePath = MessageBoxService.ShowOpenFileDialog(file.FileType.ToString() + "文件");

				if (!string.IsNullOrEmpty(filePath))
				{
					var fileSaveDir = CurrentProjectInfo.AttachmentDir;
					fileSaveDir += @"\";
					if (!Directory.Exists(fileSaveDir))
					{
						Directory.CreateDirectory(fileSaveDir);
					}

					if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
					{
						MessageBoxService.Warning("附件名称已经存在");
						return;
					}

					FileInfo src = new FileInfo(filePath);

					if (src.Length <= 0)
					{
						MessageBoxService.Warning("该文件内容为空请检查！");
						return;
					}

					// This check runs before the old file is deleted. A rejected PDF therefore
					// keeps the row's file.
					if (Path.GetExtension(filePath).ToLower() == ".pdf" && !FileHelper.IsPdfFile(filePath))
					{
						MessageBoxService.Warning("请选择一个正确的pdf文件");
						return;
					}

					if (!string.IsNullOrWhiteSpace(file.FileName))
					{
						string oldfile = CurrentProjectInfo.AttachmentDir + file.RelativePath;
						if (File.Exists(oldfile))
						{
							FileHelper.DeleteFile(oldfile);
						}
					}

					FileHelper.FileCopy(filePath, fileSaveDir + Path.GetFileName(filePath));

					file.IsValueChange = true;
					file.FilePath = @"/0/";
					file.FileFormat = Path.GetExtension(filePath).Trim(new[] { '.' }).ToUpper();
					file.FileName = Path.GetFileNameWithoutExtension(filePath);
					file.CanChangeFileType = false;
					// Rebuilds the attachment table in the Word editor from CurrentProjectInfo so
					// that it lists the new file.
					WordEditViewModel wordEditVM = GetVM<WordEditViewModel>();
					wordEditVM.WordEditView.UpdateTable(new List<WordDataTable>() {
						WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo)
					});
				}
			}
			CurrentProjectInfo.IsChangeed = true;
			GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
		}

		/// <summary>
		/// word里的工程量清单
		/// </summary>
		/// <param name="fileInfo"></param>
		private void ImportBillOfQuantitiesFile(AttachmentFileInfo fileInfo)
		{
			// Imports a bill file into a fixed path under AttachmentDir and rewrites the row
			// passed in.
			var wordEditViewModel = GetVM<WordEditViewModel>();
			// The cache entry for this key is filled on demand. It must then hold a non-empty
			// value, or the user is asked to fill a field first.
			if (!StaticObj.WordTextFieldValueCache.ContainsKey("B3R8BB5D_F6DD_40BC_9242_B592C728B653"))
			{
				wordEditViewModel.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo);
			}
			if (string.IsNullOrEmpty(StaticObj.WordTextFieldValueCache.ContainsKey("B3R8BB5D_F6DD_40BC_9242_B592C728B653") ? StaticObj.WordTextFieldValueCache["B3R8BB5D_F6DD_40BC_9242_B592C728B653"].ToString() : string.Empty))
			{
				MessageBoxService.Warning("请先填写(工程量清单文件存在情况)的内容");
				return;
			}
			var title = @"工程量清单文件";
			var fileName = MessageBoxService.ShowOpenFileDialog(title);
			if (!string.IsNullOrEmpty(fileName))
			{
				FileInfo src = new FileInfo(fileName);

				if (src.Length <= 0)
				{
					MessageBoxService.Warning("该文件内容为空请检查！");
					return;
				}
				// The copy and the row update run as a callback handed to ShowSubBaseForm,
				// together with a title.
				ShowSubBaseForm(() => {
					string sub = CurrentProjectInfo.AttachmentDir + @"\工程量清单附件";
					// Example: an AttachmentDir of D:\p gives D:\p\工程量清单附件_附件.html, so every bill
					// import targets the same path.
					string filePath = sub + billAttachmentSuffix;

					if (!Directory.Exists(sub))
					{
						Directory.CreateDirectory(sub);
					}
					FileHelper.FileCopy(fileName, filePath);

					fileInfo.IsValueChange = true;
					fileInfo.FilePath = "/0/";
					// The format and name come from the destination path, not the source. Picking
					// qd.xml gives FileFormat "HTML" and FileName "工程量清单附件_附件".
					fileInfo.FileFormat = Path.GetExtension(filePath).Trim(new[] { '.' }).ToUpper();
					fileInfo.FileName = Path.GetFileNameWithoutExtension(filePath);
					fileInfo.CanChangeFileType = false;
				}, "工程量清单文件");
			}
		}

		/// <summary>
		/// After confirmation, deletes the row's file if it exists, removes the row, renumbers the
		/// rest and refreshes the Word attachment table.
		/// </summary>
		public override void OnDeleteRow(string id)
		{
			if (MessageBoxService.YesNo("确定要删除当前行吗?"))
			{
				var item = FileInfoList.FirstOrDefault(x => x.Idx == id);
				if (item != null)
				{
					string filePath = CurrentProjectInfo.AttachmentDir + item.RelativePath;
					if (File.Exists(filePath))
					{
						FileHelper.DeleteFile(filePath);
					}

					FileInfoList.Remove(item);

					// Renumbering keeps Idx dense. Deleting row 2 of 3 turns the old 3 into 2, so
					// AddRow's Count+1 stays unique.
					var idx = 1;
					foreach (var f in FileInfoList)
					{
						f.Idx = idx.ToString();
						idx++;
					}
					WordEditViewModel wordEditVM = GetVM<WordEditViewModel>();
					wordEditVM.WordEditView.UpdateTable(new List<WordDataTable>() {
						WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo)
					});
					CurrentProjectInfo.IsChangeed = true;
					GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
				}
			}
		}

		public override void Preview(AttachmentFileInfo file)
		{
			// A row with no file name has nothing to preview.
			if (file != null && file.FileName != null)
			{
				var filePath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
				if (File.Exists(filePath))
				{
					// The format is checked before the type, so any row holding a PDF opens the
					// PDF viewer whatever its type.
					if (file.FileFormat.ToUpper() == "PDF")
					{
						PDFPreviewViewModel pdfPreviewViewModel = GetNewVM<PDFPreviewViewModel>();
						pdfPreviewViewModel.SetPdfPath("PDF预览", filePath, true);
						WindowManager.ShowDialog(pdfPreviewViewModel);
						return;
					}
					else if (file.FileType == AttachmentType.工程量清单)
					{
						// Only bill previews require the permission check from MainViewModel.
						if (!GetVM<MainViewModel>().CheckPermission())
						{
							return;
						}
						BillDataFilePreviewViewModel billDataFilePreviewViewModel = GetVM<BillDataFilePreviewViewModel>();
						billDataFilePreviewViewModel.Init(filePath);

						// The dictionary passes minimum window sizes to the dialog.
						WindowManager.ShowDialog(billDataFilePreviewViewModel, null, new Dictionary<string, object>()
						{
											  {
												 "MinWidth",
												 700
											  },
											  {
												 "MinHeight",
												 1200
											  }
						});
					}
					else
					{
						MessageBoxService.Warning("暂不支持该类型文件预览");
					}
				}
				else
				{
					MessageBoxService.Warning("附件文件不存在");
				}
			}
			else
			{
				MessageBoxService.Warning("暂不支持该类型文件预览");
			}
		}


		/// <summary>
		/// New rows default to the plain attachment type and keep their type editable until a file
		/// is chosen. Example: with 3 rows, the new Idx is "4".
		/// </summary>
		public override void AddRow()
		{
			AttachmentFileInfo child = new AttachmentFileInfo();
			child.Idx = (FileInfoList.Count() + 1).ToString();
			child.CanChangeFileType = true;
			child.IsValueChange = true;
			// The row's available actions, separated by a pipe.
			child.Operate = "预览|删除";
			child.FileType = AttachmentType.附件;
			FileInfoList.Add(child);
			CurrentProjectInfo.IsChangeed = true;
			GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
		}

		/// <summary>
		/// Runs only for bill-type rows whose file exists. It builds version info from gs.xml and
		/// the bill file, runs schema validation and then business validation, compares project
		/// fields with data read from the file, and collects every problem into one message.
		/// </summary>
		public void CheckGclqd(AttachmentFileInfo item)
		{
			if (!GetVM<MainViewModel>().CheckPermission())
			{
				return;
			}
			if (item == null || item.FileType != AttachmentType.工程量清单)
			{
				MessageBoxService.Warning("只有工程量清单文件才有验证");
				return;
			}

			string tbGclqdFile = CurrentProjectInfo.AttachmentDir + item.RelativePath;
			if (File.Exists(tbGclqdFile))
			{
				ShowSubBaseForm(() =>
				{

					bool flag = false;


					FileInfo tbFileName = new FileInfo(tbGclqdFile);
					// gs.xml in the project's BaseDir supplies the xsd, file and data versions.
					var xmlDoc = XElement.Load(System.IO.Path.Combine(CurrentProjectInfo.BaseDir, "gs.xml"));
					PackageInfo packageInfo = new PackageInfo();
					packageInfo.PackageType = WjType.投标文件包;
					packageInfo.Xmlb = XmType.gzLLm;
					packageInfo.verInfo = new VerInfo();
					packageInfo.verInfo.xsdVersion = XmlHelper.GetXmlAttributeValue(xmlDoc, "xsdVersion");
					var qdXmlDoc = XElement.Load(tbGclqdFile);
					// The bill file's version is read under two attribute spellings, and the
					// lowercase one is tried second.
					string qdversion = XmlHelper.GetXmlAttributeValue(qdXmlDoc, "qdVersion");
					if (string.IsNullOrEmpty(qdversion))
					{
						qdversion = XmlHelper.GetXmlAttributeValue(qdXmlDoc, "qdversion");
					}
					packageInfo.verInfo.qdVersion = qdversion;
					packageInfo.verInfo.fileVersion = XmlHelper.GetXmlAttributeValue(xmlDoc, "fileVersion");
					// Both "gzLLm" and "SGZLLM" inside the data version are rewritten to "sgzLLm".
					packageInfo.verInfo.dataVersion = XmlHelper.GetXmlAttributeValue(xmlDoc, "dataVersion").Replace("gzLLm", "sgzLLm").Replace("SGZLLM", "sgzLLm");

					//转成pdm中维护的xsd升级前的版本号
					VerConfigSg verConfig = new VerConfigSg();
					// The mapped value from VerConfigSg replaces the qdVersion read from the file
					// and is used by all later checks.
					packageInfo.verInfo.qdVersion = verConfig.GetAllQdXSDVersion()[packageInfo.verInfo.qdVersion];
					StringBuilder sbCheckResult = new StringBuilder();
					// One stream serves every reader below. Cases 3 and 4 rewind it to the start
					// before parsing.
					using (FileStream qdwjFs = tbFileName.Open(FileMode.Open))
					{
						QDCheckForGLYH qdCheckForGLYH = new QDCheckForGLYH();
						qdwjFs.Seek(0, SeekOrigin.Begin);
						qdwjFs.Position = 0;
						string destdir = "";
						// If value validation fails, its message in destdir is recorded and
						// business validation is skipped.
						if (!qdCheckForGLYH.ECSValueValidation(qdwjFs, packageInfo, true, ref destdir))
						{
							sbCheckResult.AppendLine(destdir);
						}
						else
						{
							// Uses the first *.logxpo file in the 依创·评标 folder under BaseDir.
							string xpoPath = Directory.GetFiles(Path.Combine(CurrentProjectInfo.BaseDir, "依创·评标"), "*.logxpo").FirstOrDefault();
							string logPath = Path.GetTempPath();
							XmlValidtion.BussinessValidationForGclqd(qdwjFs, packageInfo, xpoPath, logPath, ref flag, ref destdir);
							if (!flag)
							{
								sbCheckResult.AppendLine(destdir);
							}
						}

						XmxxInfo xmxx_bd = new XmxxInfo();
						XmxxInfo xmxx_qd = new XmxxInfo();
						bool isSl = false;
						string qdSumPrice = "";
						// PackageType was set to 投标文件包 above, so the second code of each pair is
						// the one looked up.
						string code = packageInfo.PackageType == WjType.附件包 ? "PR0850060001" : "PR0850050001";
						xmxx_bd.bjbh = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == code).Select(x => x.Value).FirstOrDefault();
						code = packageInfo.PackageType == WjType.附件包 ? "PR0850080001" : "PR0850070001";
						xmxx_bd.bdh = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == code).Select(x => x.Value).FirstOrDefault();
						code = packageInfo.PackageType == WjType.附件包 ? "PR0850110001" : "PR0850100001";
						xmxx_bd.xmmc = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == code).Select(x => x.Value).FirstOrDefault();

						// tbzj is set only when the field has a value. Otherwise it keeps its
						// default.
						var value = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "PR1050070001").Select(x => x.Value).FirstOrDefault();
						if (!string.IsNullOrEmpty(value))
						{
							xmxx_bd.tbzj = Helper.ToDecimal(value);
						}


						if (packageInfo.PackageType != WjType.附件包)
						{
							// The same field value also chooses which reader extracts the bill's
							// data in the switch below.
							qdSumPrice = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "PR1050070001").Select(x => x.Value).FirstOrDefault();
						}

						// "1_有" and "2_无" use different readers to fill xmxx_qd. The two "专用"
						// cases read only a total from the XML.
						switch (qdSumPrice)
						{
							case "1_有":
								CheckOtherBussinessSg.GetXmxxFromQdwj(qdwjFs, xmxx_qd, packageInfo.verInfo.qdVersion);
								break;
							case "2_无":
								CheckOtherBussinessSgForSL.GetXmxxFromQdwj(qdwjFs, xmxx_qd, packageInfo.verInfo.qdVersion);
								break;
							case "3_有(水利专用)":
								isSl = true;
								qdwjFs.Seek(0, SeekOrigin.Begin);
								qdwjFs.Position = 0;
								using (XmlReader qdwjXmlReader = XmlReader.Create(qdwjFs))
								{
									// Takes the first 合计大写单元格_T32D20 element under 工程信息_td0000
									// whose fieldname is 结算金额. If that element is missing, or its
									// text is not a decimal, tbzj keeps its default.
									XElement zjXmls = XElement.Load(qdwjXmlReader).Element("工程信息_td0000").Elements("合计大写单元格_T32D20").FirstOrDefault(x => x.Attribute("fieldname").Value == "结算金额");
									if (zjXmls != null)
									{
										decimal totalPrice;
										if (decimal.TryParse(zjXmls.Value, out totalPrice))
										{
											xmxx_qd.tbzj = totalPrice;
										}
									}
								}
								break;
							case "4_有(全税专用)":
								isSl = true;
								qdwjFs.Seek(0, SeekOrigin.Begin);
								qdwjFs.Position = 0;
								using (XmlReader qdwjXmlReader = XmlReader.Create(qdwjFs))
								{
									XElement zjXmls = XElement.Load(qdwjXmlReader).Element("工程信息_td0000").Elements("合计大写单元格_T32D20").FirstOrDefault(x => x.Attribute("fieldname").Value == "结算金额");
									if (zjXmls != null)
									{
										decimal totalPrice;
										if (decimal.TryParse(zjXmls.Value, out totalPrice))
										{
											xmxx_qd.tbzj = totalPrice;
										}
									}
								}
								break;
							default:
								sbCheckResult.AppendLine("未能获取到工程量清单价格相关信息");
								// A null xmxx_qd skips every comparison below. Only the message
								// above is reported.
								xmxx_qd = null;
								break;
						}

						if (xmxx_qd != null)
						{
							// For the two "专用" cases the number, section and name fields are not
							// compared. Only the price is.
							if (!isSl)
							{
								if (xmxx_bd.bjbh != xmxx_qd.bjbh)
								{
									code = "PR0850050001";
									sbCheckResult.AppendLine(string.Format("标段编号信息不一致，{0}：{1}，{2}：{3}", code, xmxx_bd.bjbh, "工程量清单文件中", xmxx_qd.bjbh));
								}
								if (xmxx_bd.bdh != xmxx_qd.bdh)
								{
									code = "PR0850070001";
									sbCheckResult.AppendLine(string.Format("包段信息不一致，{0}：{1}，{2}：{3}", code, xmxx_bd.bdh, "工程量清单文件中", xmxx_qd.bdh));
								}
								if (xmxx_bd.xmmc != xmxx_qd.xmmc)
								{
									code = "PR0850100001";
									sbCheckResult.AppendLine(string.Format("项目名称信息不一致，{0}：{1}，{2}：{3}", code, xmxx_bd.xmmc, "工程量清单文件中", xmxx_qd.xmmc));
								}
							}


							// The wording of the price message follows the case: 绝对 by default, 相对
							// for case 3 and 含税 for case 4.
							string qdxtdzjmsg = "绝对";
							if (qdSumPrice == "3_有(水利专用)")
							{
								qdxtdzjmsg = "相对";
							}
							else if (qdSumPrice == "4_有(全税专用)")
							{
								qdxtdzjmsg = "含税";
							}

							// Values are compared as decimals, so 100.00 and 100 count as equal.
							if (xmxx_bd.tbzj != xmxx_qd.tbzj)
							{
								sbCheckResult.AppendLine(string.Format("投标价格信息不一致,{0}。投标报价与万字补建文件中输入的{1}总计({2})不一致", xmxx_bd.tbzj, qdxtdzjmsg, xmxx_qd.tbzj));
							}
						}
						qdwjFs.Close();
					}
					// Any recorded problem fails the whole check, and all the lines are shown in
					// one error.
					if (sbCheckResult.Length > 0)
					{
						MessageBoxService.Error("校验结果：" + Environment.NewLine + "各必要信息核对时发生以下问题" + sbCheckResult.ToString() + "导致校验失败！");
					}
					else
					{
						if (packageInfo.verInfo.qdVersion == Config.qdVersion_sg_ggLLm_kbbGy_07 && packageInfo.verInfo.dataVersion == Config.dataVersion_sgzLLm_08)
						{
							sbCheckResult.AppendLine("校验依创工程量清单成功！ ");
						}
						else
						{
							MessageBoxService.Info("校验成功！");
						}
					}

				}, "工程量清单校验");

			}
			else
			{
				MessageBoxService.Warning("工程量清单文件不存在");
			}

		}
	}
}
