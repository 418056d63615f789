/*
 * Opens a preview of one attachment, picked by its Idx, and chooses a handler by how its
 * upper-cased file name ends. The endings are checked in order, and the first match wins. One
 * ending opens a modal PDFPreviewViewModel dialog. Three endings open a sized
 * BillDataFilePreviewViewModel dialog, but only after the main view model's permission check
 * passes. One more ending hands the file to Process.Start. An unknown Idx, a missing file or an
 * unmatched ending all fall through to one warning.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// OutputFilePreview
    /// </summary>
    public class OutputFilePreviewViewModel : OutputFilePreviewBaseViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public OutputFilePreviewViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
          : base(windowManager, messageBoxService)
        {
            // Starts collapsed, and nothing in this class sets it again.
            SaveZbFileVisible = Visibility.Collapsed;
        }

        /// <summary>
        /// SaveZbFileVisible
        /// </summary>
        private Visibility saveZbFileVisible;

        public Visibility SaveZbFileVisible
        {
            get { return this.saveZbFileVisible; }
            set {
                // Returning on an equal value stops a change notification from being raised when
                // nothing changed.
                if (this.saveZbFileVisible == value)
                {
                    return;
                }
                this.saveZbFileVisible = value;
                this.OnPropertyChanged(DHOeoJovsKrtSglJZN.K7cnHpJMlGNrlu6bQ9.atBBDO3jce);
            }
        }

        /// <summary>
        /// Command preview
        /// </summary>
        /// <param name="idx">idx</param>
        public override void ShowPreview(string idx)
        {
            // FirstOrDefault gives null when no attachment has this exact Idx, and that case ends
            // at the closing warning.
            var file = this.AttachList.FirstOrDefault(x => x.Idx == idx);
            string fullfileName = "";
            if (file != null)
            {
                fullfileName = file.FullFilePath;
                if (File.Exists(fullfileName))
                {
                    // The file name is upper-cased before each EndsWith, so it is compared in
                    // upper case against the suffix that the string lookup returns.
                    if (file.FileName.ToUpper().EndsWith(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(10398)))
                    {
                        var vm = this.GetVM<PDFPreviewViewModel>();
                        vm.SetPdfPath("", fullfileName, false);
                        this.WindowManager.ShowDialog(vm);
                        return;
                    }
                    else if (
                       file.FileName.ToUpper().EndsWith(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(10810))
                        || file.FileName.ToUpper().EndsWith(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(10824))
                        || file.FileName.ToUpper().EndsWith(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(10838)))
                    {
                        // A failed permission check returns silently, without the closing warning.
                        if (!this.GetVM<MainViewModel>().CheckPermission())
                        {
                            return;
                        }
                        var vm = this.GetVM<BillDataFilePreviewViewModel>();
                        vm.Init(fullfileName);
                        // Passes 700 and 1200 under two looked-up setting keys to the dialog
                        // window.
                        this.WindowManager.ShowDialog(vm, null, new Dictionary<string, object>	{ { TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(10850), 700 }, { TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(10866), 1200 } });
                        return;
                    }
                    else if (file.FileName.ToUpper().EndsWith(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(10880)))
                    {
                        ProcessStartInfo pinfo = new ProcessStartInfo();
                        pinfo.FileName = fullfileName;
                        try
                        {
                            // If starting the process throws, the exception message is appended to
                            // a looked-up prefix and shown as an error, and the method still
                            // returns before the warning.
                            Process.Start(pinfo);
                        }
                        catch (Exception ex)
                        {
                            MessageBoxService.Error(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(10894) + ex.Message);
                        }
                        return;
                    }
                }
            }

            // Reached when no attachment matches, when its path does not exist, or when its name
            // matches none of the endings.
            MessageBoxService.Warning(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(10912));
        }
    }
}
