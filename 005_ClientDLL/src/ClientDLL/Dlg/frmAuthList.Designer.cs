using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Cryptography;

using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using LockLib;

using AppPaths;
using Licensing;
using LicenseModels;
namespace ClientDLL.Dlg
{
 public class frmAuthList : Form
 {
 
        private Control owner;
        private Dictionary<string, object> lstAuth = null;
        private int viewType = 0;
        private List<LicenseInfo> lstModel = new List<LicenseInfo>();


        #region InitializeComponent

        [DllImport("user32", EntryPoint = "AnimateWindow")]
        private static extern bool AnimateWindow(IntPtr hWnd, int dwTime, int dwFlags);
        private IContainer components;
        private PictureBox picShutdown;
        private PanelControl panelTitle;
        private TreeList treeList_Auth;
        private TreeListColumn colSelect;
        private TreeListColumn colSoftName;
        private TreeListColumn colModelName;
        private TreeListColumn colAuthDate;
        private TreeListColumn colRights;
        private PanelControl panelCaption;
        private LabelControl lblUserInfo;
        private PanelControl panelMsg;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.picShutdown = new System.Windows.Forms.PictureBox();
            this.panelTitle = new DevExpress.XtraEditors.PanelControl();
            this.lblUserInfo = new DevExpress.XtraEditors.LabelControl();
            this.treeList_Auth = new DevExpress.XtraTreeList.TreeList();
            this.colSelect = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colSoftName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colModelName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colAuthDate = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colRights = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.panelMsg = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.picShutdown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelTitle)).BeginInit();
            this.panelTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Auth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelMsg)).BeginInit();
            this.SuspendLayout();
            // 
            // picShutdown
            // 
            this.picShutdown.BackgroundImage = global::ClientDLL.Properties.Resources.GetBitmap();
            this.picShutdown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.picShutdown.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picShutdown.Location = new System.Drawing.Point(555, 4);
            this.picShutdown.Name = "picShutdown";
            this.picShutdown.Size = new System.Drawing.Size(16, 16);
            this.picShutdown.TabIndex = 0;
            this.picShutdown.TabStop = false;
            this.picShutdown.Click += new System.EventHandler(this.shutdown_Click);
            // 
            // panelTitle
            // 
            this.panelTitle.Controls.Add(this.lblUserInfo);
            this.panelTitle.Controls.Add(this.picShutdown);
            this.panelTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTitle.Location = new System.Drawing.Point(2, 2);
            this.panelTitle.Name = "panelTitle";
            this.panelTitle.Size = new System.Drawing.Size(575, 25);
            this.panelTitle.TabIndex = 2;
            // 
            // lblUserInfo
            // 
            this.lblUserInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblUserInfo.Appearance.ForeColor = System.Drawing.Color.Red;
            this.lblUserInfo.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.lblUserInfo.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblUserInfo.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.lblUserInfo.Location = new System.Drawing.Point(5, 4);
            this.lblUserInfo.Name = "lblUserInfo";
            this.lblUserInfo.Size = new System.Drawing.Size(543, 17);
            this.lblUserInfo.TabIndex = 0;
            // 
            // treeList_Auth
            // 
            this.treeList_Auth.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colSelect,
            this.colSoftName,
            this.colModelName,
            this.colAuthDate,
            this.colRights});
            this.treeList_Auth.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList_Auth.Location = new System.Drawing.Point(2, 54);
            this.treeList_Auth.Name = "treeList_Auth";
            this.treeList_Auth.OptionsView.ShowIndicator = false;
            this.treeList_Auth.OptionsView.ShowRoot = false;
            this.treeList_Auth.ParentFieldName = "";
            this.treeList_Auth.Size = new System.Drawing.Size(575, 164);
            this.treeList_Auth.TabIndex = 3;
            // 
            // colSelect
            // 
            this.colSelect.AppearanceCell.Options.UseTextOptions = true;
            this.colSelect.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colSelect.AppearanceHeader.Options.UseTextOptions = true;
            this.colSelect.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colSelect.Caption = "序号";
            this.colSelect.FieldName = "colSelect";
            this.colSelect.Name = "colSelect";
            this.colSelect.OptionsColumn.ReadOnly = true;
            this.colSelect.Visible = true;
            this.colSelect.VisibleIndex = 0;
            this.colSelect.Width = 40;
            // 
            // colSoftName
            // 
            this.colSoftName.AppearanceHeader.Options.UseTextOptions = true;
            this.colSoftName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colSoftName.Caption = "软件授权列表";
            this.colSoftName.FieldName = "SoftName";
            this.colSoftName.Name = "colSoftName";
            this.colSoftName.OptionsColumn.ReadOnly = true;
            this.colSoftName.Visible = true;
            this.colSoftName.VisibleIndex = 1;
            this.colSoftName.Width = 100;
            // 
            // colModelName
            // 
            this.colModelName.AppearanceHeader.Options.UseTextOptions = true;
            this.colModelName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colModelName.Caption = "模组名称";
            this.colModelName.FieldName = "ModelName";
            this.colModelName.Name = "colModelName";
            this.colModelName.OptionsColumn.ReadOnly = true;
            this.colModelName.Visible = true;
            this.colModelName.VisibleIndex = 2;
            this.colModelName.Width = 150;
            // 
            // colAuthDate
            // 
            this.colAuthDate.AppearanceCell.Options.UseTextOptions = true;
            this.colAuthDate.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colAuthDate.AppearanceHeader.Options.UseTextOptions = true;
            this.colAuthDate.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colAuthDate.Caption = "有效期";
            this.colAuthDate.FieldName = "AuthDate";
            this.colAuthDate.Name = "colAuthDate";
            this.colAuthDate.OptionsColumn.ReadOnly = true;
            this.colAuthDate.Visible = true;
            this.colAuthDate.VisibleIndex = 3;
            this.colAuthDate.Width = 100;
            // 
            // colRights
            // 
            this.colRights.AppearanceHeader.Options.UseTextOptions = true;
            this.colRights.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colRights.Caption = "权限";
            this.colRights.FieldName = "Rights";
            this.colRights.Name = "colRights";
            this.colRights.Width = 150;
            // 
            // panelMsg
            // 
            this.panelMsg.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelMsg.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelMsg.Location = new System.Drawing.Point(2, 27);
            this.panelMsg.Name = "panelMsg";
            this.panelMsg.Size = new System.Drawing.Size(575, 27);
            this.panelMsg.TabIndex = 4;
            this.panelMsg.Visible = false;
            // 
            // AuthList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(579, 220);
            this.Controls.Add(this.treeList_Auth);
            this.Controls.Add(this.panelMsg);
            this.Controls.Add(this.panelTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AuthList";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AuthList";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AuthList_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AuthList_FormClosed);
            this.Load += new System.EventHandler(this.AuthList_Load);
            this.Shown += new System.EventHandler(this.AuthList_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.picShutdown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelTitle)).EndInit();
            this.panelTitle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Auth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelMsg)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion


        public frmAuthList()
        {
            this.InitializeComponent();
        }

        public frmAuthList(Control owner, Dictionary<string, object> lstAuth, string userInfo, int viewType)
        {
            InitializeComponent();
            this.owner = owner;
            this.lstAuth = lstAuth;
            this.lblUserInfo.Text = userInfo;
            this.viewType = viewType;
            if (this.viewType == 2)
            {
                this.FormBorderStyle = FormBorderStyle.FixedDialog;
                picShutdown.Visible = false;
            }
            else if (this.viewType == 1)
            {
                this.FormBorderStyle = FormBorderStyle.None;
                this.picShutdown.Visible = true;
            }
        }
        void loadData()
        {
            string colAuthDate = string.Empty;
            string modelNameCode = string.Empty;


            //用户拥有的软件模块信息
            if (lstAuth != null && lstAuth.Count > 0)
            {
                bool flag = Convert.ToBoolean(lstAuth["success"]);
                if (flag)//有软件使用权限
                {

                    Dictionary<string, object> dictSoftName = ActivationStore.ReadJsonFile(FilePaths.SoftNameFile);

                    ArrayList lstAuthInfo = (ArrayList)lstAuth["authInfo"];

                    IEnumerator enlstAuthInfo = lstAuthInfo.GetEnumerator();
                    int i = 1;
                    while (enlstAuthInfo.MoveNext())
                    {
                        Dictionary<string, object> dictAuthInfo = (Dictionary<string, object>)enlstAuthInfo.Current;
                        modelNameCode = dictAuthInfo["ModelNameCode"].ToString();
                        colAuthDate = dictAuthInfo["AuthEndDate"].ToString();

                        LicenseInfo mode = new LicenseInfo();
                        mode.Idx = i;
                        if (dictSoftName != null && !string.IsNullOrEmpty(modelNameCode))
                        {
                            string key = "ModelName" + modelNameCode.Substring(0, 1);
                            if (dictSoftName.ContainsKey(key))
                            {
                                Dictionary<string, object> ModelName = (Dictionary<string, object>)dictSoftName[key];
                                Dictionary<string, object> DicModelName = ModelName.ContainsKey("alist") ? (Dictionary<string, object>)ModelName["alist"] : null;

                                mode.SoftName = ModelName.ContainsKey("title") ? ModelName["title"].ToString() : "";

                                if (DicModelName != null)
                                {
                                    mode.ModelName = DicModelName.ContainsKey(modelNameCode) ? DicModelName[modelNameCode].ToString() : "";
                                }
                                else
                                {
                                    mode.ModelName = Common.GetModuleName(modelNameCode);
                                }
                            }
                            else
                            {
                                mode.SoftName = Common.GetSoftNameByCode(modelNameCode);
                                mode.ModelName = Common.GetModuleName(modelNameCode);
                            }
                        }
                        else
                        {
                            mode.SoftName = Common.GetSoftNameByCode(modelNameCode);
                            mode.ModelName = Common.GetModuleName(modelNameCode);
                        }
                        mode.AuthDate = colAuthDate.Substring(0, 7);
                        lstModel.Add(mode);
                        i++;
                    }
                }
            }
            treeList_Auth.DataSource = lstModel;

        }
        private void AuthList_Load(object sender, EventArgs e)
        {
            if (this.viewType == 1)
            {
                int x = this.owner.Right - this.Width - 10;
                int y = this.owner.Bottom - this.Height - 10;
                this.Location = new Point(x, y);
                AnimateWindow(this.Handle, 1000, 393216 + 8);
            }
        }

        private void AuthList_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.viewType == 1)
            {
                AnimateWindow(this.Handle, 1000, 327680 + 4);
            }
        }
        static private frmAuthList frmPopup;
        static public void ShowAuthMgr(System.Windows.Forms.Control owner, Dictionary<string, object> lstAuth, string userInfo, int viewModel = 1)
        {
            if (frmPopup != null)
            {
                frmPopup.Close();
                frmPopup = null;
                return;
            }
            else
            {
                frmPopup = new frmAuthList(owner, lstAuth, userInfo, viewModel);
                if (viewModel == 1)
                {
                    frmPopup.Show();
                }
                else if (viewModel == 2)
                {
                    frmPopup.ShowDialog();
                }
            }
        }

        private void shutdown_Click(object sender, EventArgs e)
        {
            this.Close();
            frmPopup = null;
        }

        private void AuthList_Shown(object sender, EventArgs e)
        {
            loadData();
        }

        private void AuthList_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.viewType == 2)
            {
                this.Close();
                frmPopup = null;
            }
        }
    }
}
