/*
 * Dockable settings form that links this client to a company account and controls whether it
 * starts with Windows. On load it builds a database connection with its Data Source moved under
 * the program folder, and it sets the auto-run box from Config.ini. The set button sends the
 * administrator login to CInterface.DoGetIDUrl and maps the reply codes to messages. It then saves
 * the returned ID and company and adds or removes a Run registry entry. Closing while
 * SystemPublic.UserID is still 0 asks for confirmation.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace FingerClient
{
    public class FrmInitData : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        #region 界面设置
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSet = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.ckbAuto = new System.Windows.Forms.CheckBox();
            this.txtPwd = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtLogin = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnClose);
            this.groupBox1.Controls.Add(this.btnSet);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.ckbAuto);
            this.groupBox1.Controls.Add(this.txtPwd);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.txtLogin);
            this.groupBox1.Location = new System.Drawing.Point(12, 25);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(291, 161);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            // 
            // btnClose
            // 
            this.btnClose.Image = global::FingerClient.Properties.Resources.quit;
            this.btnClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnClose.Location = new System.Drawing.Point(157, 121);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(55, 25);
            this.btnClose.TabIndex = 10;
            this.btnClose.Text = "关闭";
            this.btnClose.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnSet
            // 
            this.btnSet.Image = global::FingerClient.Properties.Resources.dl21;
            this.btnSet.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSet.Location = new System.Drawing.Point(96, 121);
            this.btnSet.Name = "btnSet";
            this.btnSet.Size = new System.Drawing.Size(55, 25);
            this.btnSet.TabIndex = 9;
            this.btnSet.Text = "设置";
            this.btnSet.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSet.UseVisualStyleBackColor = true;
            this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 55);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "管理员密码：";
            // 
            // ckbAuto
            // 
            this.ckbAuto.AutoSize = true;
            this.ckbAuto.Location = new System.Drawing.Point(96, 88);
            this.ckbAuto.Name = "ckbAuto";
            this.ckbAuto.Size = new System.Drawing.Size(96, 16);
            this.ckbAuto.TabIndex = 4;
            this.ckbAuto.Text = "开机自动运行";
            this.ckbAuto.UseVisualStyleBackColor = true;
            // 
            // txtPwd
            // 
            this.txtPwd.Location = new System.Drawing.Point(96, 52);
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.Size = new System.Drawing.Size(165, 21);
            this.txtPwd.TabIndex = 3;
            this.txtPwd.UseSystemPasswordChar = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "考勤管理员：";
            // 
            // txtLogin
            // 
            this.txtLogin.Location = new System.Drawing.Point(96, 20);
            this.txtLogin.Name = "txtLogin";
            this.txtLogin.Size = new System.Drawing.Size(165, 21);
            this.txtLogin.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label3.Location = new System.Drawing.Point(13, 10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(239, 12);
            this.label3.TabIndex = 16;
            this.label3.Text = "请输入考勤管理员账号密码以获取公司信息:";
            // 
            // FrmInitData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(315, 195);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmInitData";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "系统设置";
            this.Load += new System.EventHandler(this.FrmInitData_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region 定义
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtPwd;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtLogin;
        private System.Windows.Forms.CheckBox ckbAuto;
        private System.Windows.Forms.Label label3;
        private Button btnClose;
        private Button btnSet;
        #endregion
        /// <summary>
        /// Created in the load handler from the dbconn connection string; the form does not open
        /// it.
        /// </summary>
        public OleDbConnection conn = null;
        public FrmInitData()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When true, a successful setup closes the form; otherwise a success message is shown and
        /// the form stays open.
        /// </summary>
        private bool isDialog;
        public bool IsDialog
        {
            get { return this.isDialog; }
            set { this.isDialog = value; }
        }
        private void btnSet_Click(object sender, EventArgs e)
        {
            if (txtLogin.Text == "")
            {
                MessageBox.Show("请输入考勤管理员");
                return;
            }
            if (txtPwd.Text == "")
            {
                MessageBox.Show("请输入管理员密码");
                return;
            }
            // Each reply checked below is a status code; any other value is taken as
            // "ID,CompanyName" and passed to SetUserID.
            string strUserID = CInterface.DoGetIDUrl(txtLogin.Text, txtPwd.Text);
            if (strUserID == "")
            {
                MessageBox.Show("网络异常");
                return;
            }
            if (strUserID == "0")
            {
                MessageBox.Show("不是考勤管理员,请先在18bg网设置");
                return;
            }
            if (strUserID == "-1")
            {
                MessageBox.Show("管理员密码错误");
                return;
            }
            if (strUserID == "-2")
            {
                MessageBox.Show("管理员帐号不存在");
                return;
            }
            if (strUserID == "-3")
            {
                // Reply -3 is reported as a clock problem because the request signature contains
                // the client's current date.
                MessageBox.Show("参数无效，请检查系统时间是否正确");
                return;
            }
            // The company is saved before the auto-run step, so a registry failure below does not
            // undo it.
            CInterface.SetUserID(strUserID);
            //保存设置信息
            try
            {
                if (ckbAuto.Checked)
                {
                    // The ini flag is written before the registry change, so it can read "1" even
                    // when the registry call then fails.
                    CInterface.SetAutoRun("1");
                    // Adds a per-user Run entry, named after the product, that points at the
                    // executable in the startup folder.
                    Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Run", Application.ProductName, Application.StartupPath + "\\" + Application.ProductName + ".exe");
                }
                else
                {
                    using (Microsoft.Win32.RegistryKey run = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run"))
                    {
                        // Passing false means a missing value is not an error, so unchecking works
                        // even when no entry exists.
                        run.DeleteValue(Application.ProductName, false);
                    }
                    CInterface.SetAutoRun("0");
                }
            }
            catch
            {
                MessageBox.Show("开机自动启动设置不成功，如需更改请点击系统设置！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            if (IsDialog)
            {
                this.Close();
            }
            else
            {
                MessageBox.Show("设置成功");
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // A UserID of 0 means no company has been saved yet; answering No cancels the close.
            if (SystemPublic.UserID == 0)
            {
                if (MessageBox.Show(this, "尚未设置公司信息，确定退出系统？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
        }

        private void FrmInitData_Load(object sender, EventArgs e)
        {
            string strConn = ConfigurationManager.ConnectionStrings["dbconn"].ConnectionString;
            // Splits around "Data Source=" and puts the program folder in front of the file path,
            // so "...;Data Source=data.mdb" becomes "...;Data Source=<startup folder>\data.mdb"; a
            // string without that key makes the [1] index throw.
            strConn = Regex.Split(strConn, "Data Source=")[0] + "Data Source=" + Application.StartupPath + "\\" + Regex.Split(strConn, "Data Source=")[1];
            conn = new OleDbConnection(strConn);
            //读取开机启动设置
            string strIsAutoRun=CInterface.GetAutoRun();
            // Any value other than "1", including a missing key, leaves the box unchecked.
            if (strIsAutoRun == "1")
            {
                ckbAuto.Checked = true;
            }
            else
            {
                ckbAuto.Checked = false;
            }
        }  
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close(); 
        }
    }
}
