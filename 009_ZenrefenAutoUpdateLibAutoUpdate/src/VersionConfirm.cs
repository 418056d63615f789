/*
 * Shows a top-most, fixed-size dialog with update notes and OK/Cancel buttons, and its
 * DialogResult tells a caller that shows it modally which button was chosen. The constructor
 * builds the controls first, then fills the notes box and, for isMaskUpdate, swaps the header
 * message and cancel text. OK closes the form only when no other process shares this process's
 * name.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Zenrefen.AutoUpdateLib.Properties;
using Strings = fWa9LFangj5WstmvYp.cNpGbTWiJaWPI9twSK;

namespace Zenrefen.AutoUpdateLib.AutoUpdate
{
    public class VersionConfirm : Form
    {
        // MB_TOPMOST, which the MessageBoxOptions enum has no member for.
        private const MessageBoxOptions TopMostOption = (MessageBoxOptions)0x40000;

        private IContainer components;
        private Button btnOk;
        private Label lblContentTitle;
        private Button btnCancel;
        private Label lblMessage;
        private Label lblTitle;
        private Panel pnlHeader;
        private Panel pnlContent;
        private Panel pnlButtons;
        private Splitter splitterTop;
        private Splitter splitterBottom;
        private Label lblTip;
        private PictureBox picLogo;
        private RichTextBox rtbUpdateContent;

        public VersionConfirm(bool isMaskUpdate, string updateContent)
        {
            // Must run before the assignments below, because it sets rtbUpdateContent.Text and the
            // labels to their defaults.
            InitializeComponent();
            rtbUpdateContent.Text = updateContent;
            if (isMaskUpdate)
            {
                lblMessage.Text = Strings.AYLPWUATj(1092);
                btnCancel.Text = Strings.AYLPWUATj(1146);
            }
        }

        private void VersionConfirm_Load(object sender, EventArgs e)
        {
            Activate();
            Focus();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The count includes this process, so a value above 1 means another instance is
            // running, and the dialog then stays open after the message.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                MessageBox.Show(Strings.AYLPWUATj(1154), Strings.AYLPWUATj(82), MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, TopMostOption);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VersionConfirm));
            btnOk = new Button();
            lblContentTitle = new Label();
            btnCancel = new Button();
            lblMessage = new Label();
            lblTitle = new Label();
            pnlHeader = new Panel();
            picLogo = new PictureBox();
            lblTip = new Label();
            pnlContent = new Panel();
            rtbUpdateContent = new RichTextBox();
            pnlButtons = new Panel();
            splitterTop = new Splitter();
            splitterBottom = new Splitter();
            pnlHeader.SuspendLayout();
            ((ISupportInitialize)picLogo).BeginInit();
            pnlContent.SuspendLayout();
            pnlButtons.SuspendLayout();
            SuspendLayout();

            btnOk.Font = new Font(Strings.AYLPWUATj(1200), 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            btnOk.Location = new Point(407, 15);
            btnOk.Margin = new Padding(4, 4, 4, 4);
            btnOk.Name = Strings.AYLPWUATj(1212);
            btnOk.Size = new Size(111, 29);
            btnOk.TabIndex = 0;
            btnOk.Text = Strings.AYLPWUATj(1228);
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += new EventHandler(btnOk_Click);

            lblContentTitle.AutoSize = true;
            lblContentTitle.Font = new Font(Strings.AYLPWUATj(1200), 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblContentTitle.Location = new Point(15, 8);
            lblContentTitle.Margin = new Padding(4, 0, 4, 0);
            lblContentTitle.Name = Strings.AYLPWUATj(1236);
            lblContentTitle.Size = new Size(103, 20);
            lblContentTitle.TabIndex = 0;
            lblContentTitle.Text = Strings.AYLPWUATj(1270);

            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Font = new Font(Strings.AYLPWUATj(1200), 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            btnCancel.Location = new Point(536, 15);
            btnCancel.Margin = new Padding(4, 4, 4, 4);
            btnCancel.Name = Strings.AYLPWUATj(1288);
            btnCancel.Size = new Size(111, 29);
            btnCancel.TabIndex = 0;
            btnCancel.Text = Strings.AYLPWUATj(1312);
            btnCancel.UseVisualStyleBackColor = true;

            lblMessage.AutoSize = true;
            lblMessage.Font = new Font(Strings.AYLPWUATj(1200), 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            lblMessage.Location = new Point(48, 44);
            lblMessage.Margin = new Padding(4, 0, 4, 0);
            lblMessage.Name = Strings.AYLPWUATj(1320);
            lblMessage.Size = new Size(223, 20);
            lblMessage.TabIndex = 3;
            lblMessage.Text = Strings.AYLPWUATj(1352);

            lblTitle.AutoSize = true;
            lblTitle.Font = new Font(Strings.AYLPWUATj(1200), 7.8f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblTitle.Location = new Point(15, 11);
            lblTitle.Margin = new Padding(4, 0, 4, 0);
            lblTitle.Name = Strings.AYLPWUATj(1386);
            lblTitle.Size = new Size(93, 19);
            lblTitle.TabIndex = 2;
            lblTitle.Text = Strings.AYLPWUATj(1422);

            pnlHeader.BackColor = SystemColors.ButtonHighlight;
            pnlHeader.Controls.Add(picLogo);
            pnlHeader.Controls.Add(lblTip);
            pnlHeader.Controls.Add(lblMessage);
            pnlHeader.Controls.Add(lblTitle);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(0, 0);
            pnlHeader.Margin = new Padding(4, 4, 4, 4);
            pnlHeader.Name = Strings.AYLPWUATj(1438);
            pnlHeader.Size = new Size(664, 79);
            pnlHeader.TabIndex = 4;

            picLogo.Image = (Image)Resources.eE5WpXYAm();
            picLogo.Location = new Point(491, -9);
            picLogo.Margin = new Padding(4, 4, 4, 4);
            picLogo.Name = Strings.AYLPWUATj(1454);
            picLogo.Size = new Size(171, 82);
            picLogo.SizeMode = PictureBoxSizeMode.Zoom;
            picLogo.TabIndex = 6;
            picLogo.TabStop = false;

            lblTip.AutoSize = true;
            lblTip.Location = new Point(49, 61);
            lblTip.Margin = new Padding(4, 0, 4, 0);
            lblTip.Name = Strings.AYLPWUATj(1474);
            lblTip.Size = new Size(0, 15);
            lblTip.TabIndex = 3;

            pnlContent.Controls.Add(rtbUpdateContent);
            pnlContent.Controls.Add(lblContentTitle);
            pnlContent.Location = new Point(0, 80);
            pnlContent.Margin = new Padding(4, 4, 4, 4);
            pnlContent.Name = Strings.AYLPWUATj(1490);
            pnlContent.Size = new Size(664, 102);
            pnlContent.TabIndex = 51;

            rtbUpdateContent.BorderStyle = BorderStyle.None;
            rtbUpdateContent.Font = new Font(Strings.AYLPWUATj(1200), 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            rtbUpdateContent.Location = new Point(125, 4);
            rtbUpdateContent.Margin = new Padding(3, 2, 3, 2);
            rtbUpdateContent.Name = Strings.AYLPWUATj(1506);
            rtbUpdateContent.ReadOnly = true;
            rtbUpdateContent.Size = new Size(509, 76);
            rtbUpdateContent.TabIndex = 1;
            rtbUpdateContent.Text = Strings.AYLPWUATj(1228);

            pnlButtons.Controls.Add(btnOk);
            pnlButtons.Controls.Add(btnCancel);
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Location = new Point(0, 180);
            pnlButtons.Margin = new Padding(4, 4, 4, 4);
            pnlButtons.Name = Strings.AYLPWUATj(1534);
            pnlButtons.Size = new Size(664, 58);
            pnlButtons.TabIndex = 6;

            splitterTop.BackColor = SystemColors.InactiveBorder;
            splitterTop.Dock = DockStyle.Top;
            splitterTop.Location = new Point(0, 79);
            splitterTop.Margin = new Padding(4, 4, 4, 4);
            splitterTop.Name = Strings.AYLPWUATj(1550);
            splitterTop.Size = new Size(664, 2);
            splitterTop.TabIndex = 7;
            splitterTop.TabStop = false;

            splitterBottom.BackColor = SystemColors.InactiveBorder;
            splitterBottom.Dock = DockStyle.Bottom;
            splitterBottom.Location = new Point(0, 178);
            splitterBottom.Margin = new Padding(4, 4, 4, 4);
            splitterBottom.Name = Strings.AYLPWUATj(1572);
            splitterBottom.Size = new Size(664, 2);
            splitterBottom.TabIndex = 8;
            splitterBottom.TabStop = false;

            AcceptButton = btnOk;
            AutoScaleDimensions = new SizeF(8f, 15f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(664, 238);
            ControlBox = false;
            Controls.Add(splitterBottom);
            Controls.Add(splitterTop);
            Controls.Add(pnlButtons);
            Controls.Add(pnlContent);
            Controls.Add(pnlHeader);
            Font = new Font(Strings.AYLPWUATj(1594), 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject(Strings.AYLPWUATj(1602));
            Margin = new Padding(4, 4, 4, 4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = Strings.AYLPWUATj(1626);
            StartPosition = FormStartPosition.CenterScreen;
            Text = Strings.AYLPWUATj(1228);
            TopMost = true;
            Load += new EventHandler(VersionConfirm_Load);
            pnlHeader.ResumeLayout(false);
            pnlHeader.PerformLayout();
            ((ISupportInitialize)picLogo).EndInit();
            pnlContent.ResumeLayout(false);
            pnlContent.PerformLayout();
            pnlButtons.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
