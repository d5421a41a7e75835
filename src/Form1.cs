/*
 * Builds a Windows form that merges a WinPE image into an existing disk setup. The user picks a
 * boot disk and partition, installs boot code and boot files, and then chooses where the loader,
 * ntdetect.com and the image go. Drive lists are rebuilt from WMI and DriveInfo when the combo
 * boxes are clicked. Choosing a partition fills the install-drive list at the same index, which in
 * turn fills the loader and NTDETECT paths. StartJoin_Click then copies files, writes an ini under
 * peboot, patches a copy of the loader at fixed byte offsets, and can append a menu.lst entry.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Management;

namespace WindowsApplication1
{
	/// <summary>
	/// Keeps no state of its own beyond its controls: every handler reads and writes the controls
	/// directly, so their text and selections carry the settings from one click to the next.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Install-drive list of DriveInfo items; its index is kept aligned with startPartition
		/// because both lists are filled with the same non-CD-ROM filter.
		/// </summary>
		private System.Windows.Forms.ComboBox peDriver;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox peName;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// Loader folder, ending in a backslash whenever a handler fills it; its first character is
		/// taken as the drive letter in StartJoin_Click.
		/// </summary>
		private System.Windows.Forms.TextBox LdDirXg;
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// Folder that receives ntdetect.com; it is also given a trailing backslash and must be on
		/// the same drive as LdDirXg.
		/// </summary>
		private System.Windows.Forms.TextBox NtDirXg;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox addMenuFileCheck;
		private System.Windows.Forms.CheckBox copyBootfontCheck;
		private System.Windows.Forms.Button StartJoin;
		private System.Windows.Forms.Button NewJoin;
		private System.Windows.Forms.Button OverExit;
		private System.Windows.Forms.Button Set_NtDirXg;
		private System.Windows.Forms.Button Set_LdDirXg;
		private System.Windows.Forms.FolderBrowserDialog Set_LdDirXgDialog;
		private System.Windows.Forms.FolderBrowserDialog Set_NtDirXgDialog;
		/// <summary>
		/// Full path of the chosen image file; its extension decides the ramdisk options written to
		/// the ini.
		/// </summary>
		private System.Windows.Forms.TextBox peSrcDirName;
		private System.Windows.Forms.OpenFileDialog Sel_peSrcDirNameDialog;
		private System.Windows.Forms.Button Sel_peSrcDirName;
		private System.Windows.Forms.Button Add_peOutDirName;
		private System.Windows.Forms.OpenFileDialog Add_peOutDirNameDialog;
		/// <summary>
		/// Extra files, held as full path strings, that are copied beside the image.
		/// </summary>
		private System.Windows.Forms.ListBox peOutDirName;
		private System.Windows.Forms.Button Reset_peOutDirName;
		private System.Windows.Forms.Button Del_peOutDirName;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label10;
		/// <summary>
		/// Four-character WinPE directory name, used in the ini's BootPath and patched into the
		/// loader when it differs from WXPE.
		/// </summary>
		private System.Windows.Forms.TextBox WXPE;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Physical disks shown as "(hdN)" plus interface and size; the first five characters are
		/// passed to GRUBINST.EXE.
		/// </summary>
		private System.Windows.Forms.ComboBox startDriver;
		private System.Windows.Forms.ComboBox startPartition;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button loadGrldr;
		private System.Windows.Forms.Button toMBR;
		private System.Windows.Forms.Button viewHelp;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		/// <summary>
		/// Checked means the image folder goes inside the loader folder; Gdir instead puts it at
		/// the root of the install drive.
		/// </summary>
		private System.Windows.Forms.RadioButton Tdir;
		private System.Windows.Forms.RadioButton Gdir;
		private System.Windows.Forms.Button editMenu;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.CheckBox hideBoot;
		private System.Windows.Forms.Label label6;
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.peDriver = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.peName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.LdDirXg = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.copyBootfontCheck = new System.Windows.Forms.CheckBox();
			this.Gdir = new System.Windows.Forms.RadioButton();
			this.Tdir = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.peOutDirName = new System.Windows.Forms.ListBox();
			this.Reset_peOutDirName = new System.Windows.Forms.Button();
			this.Del_peOutDirName = new System.Windows.Forms.Button();
			this.Add_peOutDirName = new System.Windows.Forms.Button();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.Sel_peSrcDirName = new System.Windows.Forms.Button();
			this.Set_NtDirXg = new System.Windows.Forms.Button();
			this.Set_LdDirXg = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.peSrcDirName = new System.Windows.Forms.TextBox();
			this.NtDirXg = new System.Windows.Forms.TextBox();
			this.WXPE = new System.Windows.Forms.TextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.editMenu = new System.Windows.Forms.Button();
			this.addMenuFileCheck = new System.Windows.Forms.CheckBox();
			this.StartJoin = new System.Windows.Forms.Button();
			this.NewJoin = new System.Windows.Forms.Button();
			this.OverExit = new System.Windows.Forms.Button();
			this.Set_LdDirXgDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.Set_NtDirXgDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.Sel_peSrcDirNameDialog = new System.Windows.Forms.OpenFileDialog();
			this.Add_peOutDirNameDialog = new System.Windows.Forms.OpenFileDialog();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.hideBoot = new System.Windows.Forms.CheckBox();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.startPartition = new System.Windows.Forms.ComboBox();
			this.startDriver = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.loadGrldr = new System.Windows.Forms.Button();
			this.toMBR = new System.Windows.Forms.Button();
			this.viewHelp = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// peDriver
			// 
			this.peDriver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.peDriver.FormattingEnabled = true;
			this.peDriver.Location = new System.Drawing.Point(349, 12);
			this.peDriver.Name = "peDriver";
			this.peDriver.Size = new System.Drawing.Size(37, 20);
			this.peDriver.TabIndex = 6;
			this.peDriver.MouseClick += new System.Windows.Forms.MouseEventHandler(this.peDriver_MouseClick);
			this.peDriver.SelectedIndexChanged += new System.EventHandler(this.peDriver_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("黑体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label1.Location = new System.Drawing.Point(17, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(98, 14);
			this.label1.TabIndex = 42;
			this.label1.Text = "WinPE合盘名称";
			// 
			// peName
			// 
			this.peName.Location = new System.Drawing.Point(118, 12);
			this.peName.MaxLength = 5;
			this.peName.Name = "peName";
			this.peName.Size = new System.Drawing.Size(45, 21);
			this.peName.TabIndex = 5;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("黑体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label2.Location = new System.Drawing.Point(242, 15);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(98, 14);
			this.label2.TabIndex = 44;
			this.label2.Text = "WinPE安装位置";
			// 
			// LdDirXg
			// 
			this.LdDirXg.Location = new System.Drawing.Point(133, 39);
			this.LdDirXg.MaxLength = 5;
			this.LdDirXg.Name = "LdDirXg";
			this.LdDirXg.ReadOnly = true;
			this.LdDirXg.Size = new System.Drawing.Size(110, 21);
			this.LdDirXg.TabIndex = 45;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.copyBootfontCheck);
			this.groupBox1.Controls.Add(this.Gdir);
			this.groupBox1.Controls.Add(this.Tdir);
			this.groupBox1.Controls.Add(this.groupBox3);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.Sel_peSrcDirName);
			this.groupBox1.Controls.Add(this.Set_NtDirXg);
			this.groupBox1.Controls.Add(this.Set_LdDirXg);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.label10);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.peSrcDirName);
			this.groupBox1.Controls.Add(this.NtDirXg);
			this.groupBox1.Controls.Add(this.WXPE);
			this.groupBox1.Controls.Add(this.LdDirXg);
			this.groupBox1.Controls.Add(this.peName);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.peDriver);
			this.groupBox1.ForeColor = System.Drawing.Color.DarkBlue;
			this.groupBox1.Location = new System.Drawing.Point(12, 107);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(539, 215);
			this.groupBox1.TabIndex = 41;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "合盘设置";
			// 
			// copyBootfontCheck
			// 
			this.copyBootfontCheck.AutoSize = true;
			this.copyBootfontCheck.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.copyBootfontCheck.Location = new System.Drawing.Point(379, 189);
			this.copyBootfontCheck.Name = "copyBootfontCheck";
			this.copyBootfontCheck.Size = new System.Drawing.Size(144, 16);
			this.copyBootfontCheck.TabIndex = 17;
			this.copyBootfontCheck.Text = "加载Bootfont.bin文件";
			this.copyBootfontCheck.UseVisualStyleBackColor = true;
			// 
			// addMenuFileCheck
			// 
			this.addMenuFileCheck.AutoSize = true;
			this.addMenuFileCheck.Checked = true;
			this.addMenuFileCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.addMenuFileCheck.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.addMenuFileCheck.Location = new System.Drawing.Point(18, 20);
			this.addMenuFileCheck.Name = "addMenuFileCheck";
			this.addMenuFileCheck.Size = new System.Drawing.Size(132, 16);
			this.addMenuFileCheck.TabIndex = 16;
			this.addMenuFileCheck.Text = "生成Menu.lst菜单项";
			this.addMenuFileCheck.UseVisualStyleBackColor = true;
			// 
			// Gdir
			// 
			this.Gdir.Location = new System.Drawing.Point(461, 14);
			this.Gdir.Name = "Gdir";
			this.Gdir.Size = new System.Drawing.Size(59, 16);
			this.Gdir.TabIndex = 8;
			this.Gdir.Text = "根目录";
			this.Gdir.UseVisualStyleBackColor = true;
			// 
			// Tdir
			// 
			this.Tdir.AutoSize = true;
			this.Tdir.Checked = true;
			this.Tdir.Location = new System.Drawing.Point(398, 14);
			this.Tdir.Name = "Tdir";
			this.Tdir.Size = new System.Drawing.Size(59, 16);
			this.Tdir.TabIndex = 7;
			this.Tdir.TabStop = true;
			this.Tdir.Text = "同目录";
			this.Tdir.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.peOutDirName);
			this.groupBox3.Controls.Add(this.Reset_peOutDirName);
			this.groupBox3.Controls.Add(this.Del_peOutDirName);
			this.groupBox3.Controls.Add(this.Add_peOutDirName);
			this.groupBox3.Controls.Add(this.label8);
			this.groupBox3.Controls.Add(this.label9);
			this.groupBox3.Location = new System.Drawing.Point(15, 100);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(511, 80);
			this.groupBox3.TabIndex = 48;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "外置程序及其配置文件";
			// 
			// peOutDirName
			// 
			this.peOutDirName.FormattingEnabled = true;
			this.peOutDirName.ItemHeight = 12;
			this.peOutDirName.Location = new System.Drawing.Point(151, 20);
			this.peOutDirName.Name = "peOutDirName";
			this.peOutDirName.Size = new System.Drawing.Size(354, 52);
			this.peOutDirName.TabIndex = 50;
			this.peOutDirName.DoubleClick += new System.EventHandler(this.peOutDirName_DoubleClick);
			// 
			// Reset_peOutDirName
			// 
			this.Reset_peOutDirName.Location = new System.Drawing.Point(103, 20);
			this.Reset_peOutDirName.Name = "Reset_peOutDirName";
			this.Reset_peOutDirName.Size = new System.Drawing.Size(41, 23);
			this.Reset_peOutDirName.TabIndex = 14;
			this.Reset_peOutDirName.Text = "重置";
			this.Reset_peOutDirName.UseVisualStyleBackColor = true;
			this.Reset_peOutDirName.Click += new System.EventHandler(this.Reset_peOutDirName_Click);
			// 
			// Del_peOutDirName
			// 
			this.Del_peOutDirName.Location = new System.Drawing.Point(54, 20);
			this.Del_peOutDirName.Name = "Del_peOutDirName";
			this.Del_peOutDirName.Size = new System.Drawing.Size(41, 23);
			this.Del_peOutDirName.TabIndex = 13;
			this.Del_peOutDirName.Text = "删除";
			this.Del_peOutDirName.UseVisualStyleBackColor = true;
			this.Del_peOutDirName.Click += new System.EventHandler(this.Del_peOutDirName_Click);
			// 
			// Add_peOutDirName
			// 
			this.Add_peOutDirName.Location = new System.Drawing.Point(5, 20);
			this.Add_peOutDirName.Name = "Add_peOutDirName";
			this.Add_peOutDirName.Size = new System.Drawing.Size(41, 23);
			this.Add_peOutDirName.TabIndex = 12;
			this.Add_peOutDirName.Text = "添加";
			this.Add_peOutDirName.UseVisualStyleBackColor = true;
			this.Add_peOutDirName.Click += new System.EventHandler(this.Add_peOutDirName_Click);
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label8.ForeColor = System.Drawing.SystemColors.WindowText;
			this.label8.Location = new System.Drawing.Point(3, 60);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(137, 12);
			this.label8.TabIndex = 49;
			this.label8.Text = "像文件,少数例外需添加)";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label9.ForeColor = System.Drawing.SystemColors.WindowText;
			this.label9.Location = new System.Drawing.Point(3, 46);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(137, 12);
			this.label9.TabIndex = 49;
			this.label9.Text = "(大多数WinPE只有一个镜";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label6.ForeColor = System.Drawing.SystemColors.WindowText;
			this.label6.Location = new System.Drawing.Point(164, 191);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(179, 12);
			this.label6.TabIndex = 49;
			this.label6.Text = "(原来的I386目录,一般无需修改)";
			// 
			// Sel_peSrcDirName
			// 
			this.Sel_peSrcDirName.Location = new System.Drawing.Point(15, 69);
			this.Sel_peSrcDirName.Name = "Sel_peSrcDirName";
			this.Sel_peSrcDirName.Size = new System.Drawing.Size(144, 23);
			this.Sel_peSrcDirName.TabIndex = 11;
			this.Sel_peSrcDirName.Text = "选择WinPE合盘镜像文件";
			this.Sel_peSrcDirName.UseVisualStyleBackColor = true;
			this.Sel_peSrcDirName.Click += new System.EventHandler(this.Sel_peSrcDirName_Click);
			// 
			// Set_NtDirXg
			// 
			this.Set_NtDirXg.Location = new System.Drawing.Point(260, 38);
			this.Set_NtDirXg.Name = "Set_NtDirXg";
			this.Set_NtDirXg.Size = new System.Drawing.Size(138, 23);
			this.Set_NtDirXg.TabIndex = 10;
			this.Set_NtDirXg.Text = "NTDETECT.COM放置位置";
			this.Set_NtDirXg.UseVisualStyleBackColor = true;
			this.Set_NtDirXg.Click += new System.EventHandler(this.Set_NtDirXg_Click);
			// 
			// Set_LdDirXg
			// 
			this.Set_LdDirXg.Location = new System.Drawing.Point(15, 38);
			this.Set_LdDirXg.Name = "Set_LdDirXg";
			this.Set_LdDirXg.Size = new System.Drawing.Size(112, 23);
			this.Set_LdDirXg.TabIndex = 9;
			this.Set_LdDirXg.Tag = "(即SetupLdr.bin所要放置位置)";
			this.Set_LdDirXg.Text = "启动文件放置位置";
			this.Set_LdDirXg.UseVisualStyleBackColor = true;
			this.Set_LdDirXg.Click += new System.EventHandler(this.Set_LdDirXg_Click);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label5.ForeColor = System.Drawing.SystemColors.WindowText;
			this.label5.Location = new System.Drawing.Point(167, 16);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(65, 12);
			this.label5.TabIndex = 43;
			this.label5.Text = "(五个字符)";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Font = new System.Drawing.Font("黑体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label10.Location = new System.Drawing.Point(15, 190);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(98, 14);
			this.label10.TabIndex = 50;
			this.label10.Text = "WinPE启动目录";
			// 
			// peSrcDirName
			// 
			this.peSrcDirName.Location = new System.Drawing.Point(166, 70);
			this.peSrcDirName.MaxLength = 5;
			this.peSrcDirName.Name = "peSrcDirName";
			this.peSrcDirName.ReadOnly = true;
			this.peSrcDirName.Size = new System.Drawing.Size(354, 21);
			this.peSrcDirName.TabIndex = 47;
			// 
			// NtDirXg
			// 
			this.NtDirXg.Location = new System.Drawing.Point(403, 39);
			this.NtDirXg.MaxLength = 5;
			this.NtDirXg.Name = "NtDirXg";
			this.NtDirXg.ReadOnly = true;
			this.NtDirXg.Size = new System.Drawing.Size(117, 21);
			this.NtDirXg.TabIndex = 46;
			// 
			// WXPE
			// 
			this.WXPE.Location = new System.Drawing.Point(116, 187);
			this.WXPE.MaxLength = 5;
			this.WXPE.Name = "WXPE";
			this.WXPE.Size = new System.Drawing.Size(35, 21);
			this.WXPE.TabIndex = 15;
			this.WXPE.Text = "WXPE";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.editMenu);
			this.groupBox2.Controls.Add(this.addMenuFileCheck);
			this.groupBox2.ForeColor = System.Drawing.Color.Navy;
			this.groupBox2.Location = new System.Drawing.Point(12, 326);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(539, 49);
			this.groupBox2.TabIndex = 61;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "菜单选项";
			// 
			// editMenu
			// 
			this.editMenu.Location = new System.Drawing.Point(159, 16);
			this.editMenu.Name = "editMenu";
			this.editMenu.Size = new System.Drawing.Size(85, 23);
			this.editMenu.TabIndex = 18;
			this.editMenu.Text = "编辑菜单";
			this.editMenu.UseVisualStyleBackColor = true;
			this.editMenu.Click += new System.EventHandler(this.editMenu_Click);
			// 
			// StartJoin
			// 
			this.StartJoin.Font = new System.Drawing.Font("黑体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.StartJoin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.StartJoin.Location = new System.Drawing.Point(38, 381);
			this.StartJoin.Name = "StartJoin";
			this.StartJoin.Size = new System.Drawing.Size(101, 28);
			this.StartJoin.TabIndex = 21;
			this.StartJoin.Text = "开始合盘";
			this.StartJoin.UseVisualStyleBackColor = true;
			this.StartJoin.Click += new System.EventHandler(this.StartJoin_Click);
			// 
			// NewJoin
			// 
			this.NewJoin.Font = new System.Drawing.Font("黑体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.NewJoin.ForeColor = System.Drawing.Color.Green;
			this.NewJoin.Location = new System.Drawing.Point(171, 381);
			this.NewJoin.Name = "NewJoin";
			this.NewJoin.Size = new System.Drawing.Size(101, 28);
			this.NewJoin.TabIndex = 22;
			this.NewJoin.Text = "新建合盘";
			this.NewJoin.UseVisualStyleBackColor = true;
			this.NewJoin.Click += new System.EventHandler(this.NewJoin_Click);
			// 
			// OverExit
			// 
			this.OverExit.Font = new System.Drawing.Font("黑体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.OverExit.ForeColor = System.Drawing.Color.Navy;
			this.OverExit.Location = new System.Drawing.Point(304, 381);
			this.OverExit.Name = "OverExit";
			this.OverExit.Size = new System.Drawing.Size(101, 28);
			this.OverExit.TabIndex = 23;
			this.OverExit.Text = "完毕退出";
			this.OverExit.UseVisualStyleBackColor = true;
			this.OverExit.Click += new System.EventHandler(this.OverExit_Click);
			// 
			// Sel_peSrcDirNameDialog
			// 
			this.Sel_peSrcDirNameDialog.Filter = "镜像文件(*.ISO,*.IS_,*.IMG,*.IM_)|*.is*;*.im*";
			// 
			// Add_peOutDirNameDialog
			// 
			this.Add_peOutDirNameDialog.Multiselect = true;
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgressBar1,
            this.toolStripStatusLabel1});
			this.statusStrip1.Location = new System.Drawing.Point(0, 416);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(563, 22);
			this.statusStrip1.TabIndex = 25;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// toolStripProgressBar1
			// 
			this.toolStripProgressBar1.Name = "toolStripProgressBar1";
			this.toolStripProgressBar1.Size = new System.Drawing.Size(280, 16);
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(260, 17);
			this.toolStripStatusLabel1.Text = "欢迎使用【WinPE合盘大师】 v2.0   by Mibetec";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.hideBoot);
			this.groupBox4.Controls.Add(this.listView1);
			this.groupBox4.Controls.Add(this.startPartition);
			this.groupBox4.Controls.Add(this.startDriver);
			this.groupBox4.Controls.Add(this.label4);
			this.groupBox4.Controls.Add(this.label3);
			this.groupBox4.Controls.Add(this.loadGrldr);
			this.groupBox4.Controls.Add(this.toMBR);
			this.groupBox4.Location = new System.Drawing.Point(12, 12);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(539, 89);
			this.groupBox4.TabIndex = 31;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "启动设置";
			// 
			// hideBoot
			// 
			this.hideBoot.AutoSize = true;
			this.hideBoot.Checked = true;
			this.hideBoot.CheckState = System.Windows.Forms.CheckState.Checked;
			this.hideBoot.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.hideBoot.Location = new System.Drawing.Point(480, 15);
			this.hideBoot.Name = "hideBoot";
			this.hideBoot.Size = new System.Drawing.Size(48, 16);
			this.hideBoot.TabIndex = 4;
			this.hideBoot.Text = "隐藏";
			this.hideBoot.UseVisualStyleBackColor = true;
			// 
			// listView1
			// 
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6});
			this.listView1.Location = new System.Drawing.Point(15, 39);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(505, 44);
			this.listView1.TabIndex = 34;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "盘符";
			this.columnHeader1.Width = 50;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "卷标";
			this.columnHeader2.Width = 120;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "描述";
			this.columnHeader3.Width = 110;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "文件系统";
			this.columnHeader4.Width = 80;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "大小";
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "可用空间";
			this.columnHeader6.Width = 70;
			// 
			// startPartition
			// 
			this.startPartition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.startPartition.FormattingEnabled = true;
			this.startPartition.Location = new System.Drawing.Point(344, 14);
			this.startPartition.Name = "startPartition";
			this.startPartition.Size = new System.Drawing.Size(37, 20);
			this.startPartition.TabIndex = 2;
			this.startPartition.MouseClick += new System.Windows.Forms.MouseEventHandler(this.startPartition_MouseClick);
			this.startPartition.SelectedIndexChanged += new System.EventHandler(this.startPartition_SelectedIndexChanged);
			// 
			// startDriver
			// 
			this.startDriver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.startDriver.FormattingEnabled = true;
			this.startDriver.Location = new System.Drawing.Point(62, 14);
			this.startDriver.Name = "startDriver";
			this.startDriver.Size = new System.Drawing.Size(106, 20);
			this.startDriver.TabIndex = 0;
			this.startDriver.Click += new System.EventHandler(this.startDriver_Click);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("黑体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label4.Location = new System.Drawing.Point(278, 17);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(63, 14);
			this.label4.TabIndex = 33;
			this.label4.Text = "启动分区";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("黑体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label3.Location = new System.Drawing.Point(12, 17);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(49, 14);
			this.label3.TabIndex = 32;
			this.label3.Text = "启动盘";
			// 
			// loadGrldr
			// 
			this.loadGrldr.Location = new System.Drawing.Point(388, 14);
			this.loadGrldr.Name = "loadGrldr";
			this.loadGrldr.Size = new System.Drawing.Size(85, 20);
			this.loadGrldr.TabIndex = 3;
			this.loadGrldr.Text = "加载启动程序";
			this.loadGrldr.UseVisualStyleBackColor = true;
			this.loadGrldr.Click += new System.EventHandler(this.loadGrldr_Click);
			// 
			// toMBR
			// 
			this.toMBR.Location = new System.Drawing.Point(174, 14);
			this.toMBR.Name = "toMBR";
			this.toMBR.Size = new System.Drawing.Size(88, 20);
			this.toMBR.TabIndex = 1;
			this.toMBR.Tag = "(即SetupLdr.bin所要放置位置)";
			this.toMBR.Text = "写入引导代码";
			this.toMBR.UseVisualStyleBackColor = true;
			this.toMBR.Click += new System.EventHandler(this.toMBR_Click);
			// 
			// viewHelp
			// 
			this.viewHelp.Font = new System.Drawing.Font("黑体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.viewHelp.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
			this.viewHelp.Location = new System.Drawing.Point(437, 381);
			this.viewHelp.Name = "viewHelp";
			this.viewHelp.Size = new System.Drawing.Size(101, 28);
			this.viewHelp.TabIndex = 24;
			this.viewHelp.Text = "查看帮助";
			this.viewHelp.UseVisualStyleBackColor = true;
			this.viewHelp.Click += new System.EventHandler(this.viewHelp_Click);
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(563, 438);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.viewHelp);
			this.Controls.Add(this.OverExit);
			this.Controls.Add(this.NewJoin);
			this.Controls.Add(this.StartJoin);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "WinPE合盘大师  v2.0   by Mibetec";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public Form1()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// Menu editing stays off until a drive with boot\grub\menu.lst is chosen, which
		/// peDriver_SelectedIndexChanged or loadGrldr_Click detects.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
			editMenu.Enabled = false;
		}

		/// <summary>
		/// Recursively copies a folder tree, overwriting existing files. The separator is appended
		/// first so plain concatenation works: destination "D:\g4d" becomes "D:\g4d\", and the file
		/// grldr lands at "D:\g4d\grldr".
		/// </summary>
		public void CopyFolder(string source,string destination)
		{
			if(destination[destination.Length-1]!=Path.DirectorySeparatorChar)
				destination+=Path.DirectorySeparatorChar;
  
			if(!Directory.Exists(destination))
				Directory.CreateDirectory(destination);
  
			string[] fileList= Directory.GetFileSystemEntries(source);
  
			foreach(string file in fileList)
				if(Directory.Exists(file))
					CopyFolder(file,destination+Path.GetFileName(file));
				else
					File.Copy(file,destination+Path.GetFileName(file),true);
		}

		/// <summary>
		/// Reads the whole source into memory, then writes its first 249052 bytes to small1 and the
		/// rest to small2. A source shorter than that makes the first Write throw.
		/// </summary>
		public void CutFile(string big,string small1,string small2)
		{
			FileStream myFile = new FileStream(big, FileMode.Open, FileAccess.Read);
			byte[] myByte = new byte[myFile.Length];
			myFile.Read(myByte,0,myByte.Length);
			myFile.Close();
			myFile = new FileStream(small1,FileMode.Create,FileAccess.Write);
			myFile.Write(myByte,0,249052);
			myFile.Close();
			myFile = new FileStream(small2,FileMode.Create,FileAccess.Write);
			myFile.Write(myByte,249052,myByte.Length-249052);
			myFile.Close();
		}

		/// <summary>
		/// The chosen folder fills both boxes because ntdetect.com defaults to the loader folder. A
		/// backslash is added only when missing, so D:\boot becomes D:\boot\ while D:\ stays D:\.
		/// </summary>
		private void Set_LdDirXg_Click(object sender, System.EventArgs e)
		{
			Set_LdDirXgDialog.ShowDialog();
			LdDirXg.Text=Set_LdDirXgDialog.SelectedPath.LastIndexOf("\\")==Set_LdDirXgDialog.SelectedPath.Length-1?Set_LdDirXgDialog.SelectedPath:Set_LdDirXgDialog.SelectedPath+"\\";
			NtDirXg.Text=Set_LdDirXgDialog.SelectedPath.LastIndexOf("\\")==Set_LdDirXgDialog.SelectedPath.Length-1?Set_LdDirXgDialog.SelectedPath:Set_LdDirXgDialog.SelectedPath+"\\";
		}

		/// <summary>
		/// Changes only the ntdetect.com folder, using the same trailing-backslash rule as
		/// Set_LdDirXg_Click.
		/// </summary>
		private void Set_NtDirXg_Click(object sender, System.EventArgs e)
		{
			Set_NtDirXgDialog.ShowDialog();
			NtDirXg.Text=Set_NtDirXgDialog.SelectedPath.LastIndexOf("\\")==Set_NtDirXgDialog.SelectedPath.Length-1?Set_NtDirXgDialog.SelectedPath:Set_NtDirXgDialog.SelectedPath+"\\";
		}

		/// <summary>
		/// The filter limits the choice to .is* and .im* files, which matches the extension test in
		/// StartJoin_Click.
		/// </summary>
		private void Sel_peSrcDirName_Click(object sender, System.EventArgs e)
		{
			Sel_peSrcDirNameDialog.ShowDialog();
			peSrcDirName.Text=Sel_peSrcDirNameDialog.FileName;
		}

		private void Add_peOutDirName_Click(object sender, System.EventArgs e)
		{
			Add_peOutDirNameDialog.ShowDialog();
			foreach(string sPath in Add_peOutDirNameDialog.FileNames)
				if(!peOutDirName.Items.Contains(sPath) && peSrcDirName.Text!=sPath)	//不包含当前列表中已有项和镜像文件
					peOutDirName.Items.Add(sPath);									//添加到列表
		}

		private void Del_peOutDirName_Click(object sender, System.EventArgs e)
		{
			peOutDirName.Items.Remove(peOutDirName.SelectedItem);					//清除列表中指定项
		}

		private void Reset_peOutDirName_Click(object sender, System.EventArgs e)
		{
			peOutDirName.Items.Clear();												//清空列表
		}

		/// <summary>
		/// Runs the merge in a fixed order. Inputs are validated, then ntdetect.com and the loader
		/// template are copied if absent. The image and extras go into peDir, the ini is written,
		/// and the loader copy is patched. A menu entry and bootfont.bin are added last if chosen,
		/// with the progress bar advanced by hand between steps.
		/// </summary>
		private void StartJoin_Click(object sender, System.EventArgs e)
		{
			// Example: LdDirXg "C:\boot\" and peName "ABCDE" give "C:\boot\LDABCDE".
			string LdPath=LdDirXg.Text+"LD"+peName.Text;
			// The name must be exactly five English characters, one byte each in the loader. It is
			// used for the loader name, the image folder and the ini file name.
			if(peName.Text.Length!=5 || System.Text.Encoding.UTF8.GetByteCount(peName.Text)!=5) 
			{
				MessageBox.Show("【WinPE合盘名称】必须是五个英文字符！");
				return;
			}
			// The loader holds the directory name in four bytes, and the ini's BootPath must name
			// the same directory.
			if(WXPE.Text.Length!=4 || System.Text.Encoding.UTF8.GetByteCount(WXPE.Text)!=4)
			{
				MessageBox.Show("【WinPE启动目录】必须是四个英文字符！");
				return;
			}
			if(LdDirXg.Text=="" || NtDirXg.Text=="")
			{
				MessageBox.Show("必须指定【启动引导文件放置位置】和【NTDETECT.COM放置位置】!");
				return;
			}
			// Remove(1) keeps only the first character, so "C:\boot\" against "D:\" is rejected as
			// being on different drives.
			if(NtDirXg.Text.Remove(1)!=LdDirXg.Text.Remove(1))
			{
				MessageBox.Show("【启动引导文件放置位置】和【NTDETECT.COM放置位置】不在一个盘上,\n\r合盘的WinPE将无法启动！");
				return;
			}
			if(peSrcDirName.Text=="")
			{MessageBox.Show("无法合盘，缺少WinPE的镜像文件");return;}
			// Root mode, the menu entry and bootfont.bin all go to the install drive.
			if(peDriver.SelectedItem==null && (Gdir.Checked || addMenuFileCheck.Checked || copyBootfontCheck.Checked))
			{MessageBox.Show("必须选择【WinPE安装位置】！");return;}
			toolStripProgressBar1.Value=0;
			// An existing ntdetect.com is kept as it is rather than overwritten.
			if(!File.Exists(NtDirXg.Text+"ntdetect.com"))
			{File.Copy(Application.StartupPath+"\\ntdetect.com",NtDirXg.Text+"ntdetect.com");}
			toolStripProgressBar1.Value=10;
			// A loader already at LdPath is reused, and its bytes are patched again below.
			if(!File.Exists(LdPath))
			{File.Copy(Application.StartupPath+"\\LDWinPE",LdPath);}
			toolStripProgressBar1.Value=20;
			byte[] bytes;
			// Same-folder mode gives e.g. "C:\boot\ABCDE". Root mode uses the install drive's
			// DriveInfo text, e.g. "D:\ABCDE".
			string peDir=Tdir.Checked?LdDirXg.Text+peName.Text:peDriver.SelectedItem.ToString()+peName.Text;
			if(!Directory.Exists(peDir)) {Directory.CreateDirectory(peDir);}	//创建Boot\TWinPE这样的目录
			File.Copy(peSrcDirName.Text,peDir+"\\"+Path.GetFileName(peSrcDirName.Text),true);//主文件转移
			toolStripProgressBar1.Value=40;
			if(peOutDirName.Items.Count!=0)
				foreach(string sPath in peOutDirName.Items)
					if(sPath!="") {File.Copy(sPath,peDir+"\\"+Path.GetFileName(sPath),true);}
			toolStripProgressBar1.Value=80;
			if(!Directory.Exists(LdDirXg.Text+"peboot")) {Directory.CreateDirectory(LdDirXg.Text+"peboot");}//不存在Boot\peboot目录
			// Example: "C:\boot\peboot\ABCDE.ini".
			string WinPEIni=LdDirXg.Text+"peboot\\"+peName.Text+".ini";			//WinPE系统Ini文件名
			StreamWriter BootPEIni = File.CreateText(WinPEIni);					//创建一个Ini文件
			BootPEIni.WriteLine("[SetupData]");									//定义节点
			BootPEIni.WriteLine("BootDevice=\"ramdisk(0)\"");					//设置
			BootPEIni.WriteLine("BootPath=\"\\"+WXPE.Text+"\\SYSTEM32\\\"");	//设置
			// Only the first three characters of the extension are compared, so .iso and .is_ get
			// /rdexportascd while .img and .im_ do not.
			if(Path.GetExtension(peSrcDirName.Text).Remove(3).ToLower()==".is")
			{
				// Remove(0,3) strips the drive prefix such as "C:\", so rdpath becomes e.g.
				// "boot\ABCDE\pe.iso".
				BootPEIni.WriteLine(peName.Text+".ini=\"/minint /fastdetect /rdexportascd /rdpath="+peDir.Remove(0,3)+"\\"+Path.GetFileName(peSrcDirName.Text)+"\"");	
			}
			else
				{
				BootPEIni.WriteLine(peName.Text+".ini=\"/minint /fastdetect /rdpath="+peDir.Remove(0,3)+"\\"+Path.GetFileName(peSrcDirName.Text)+"\"");	
			}
			BootPEIni.Flush();													//写入文件
			BootPEIni.Close();													//关闭文件
			// FileMode.Open edits the copied loader in place; each write overwrites bytes at a
			// fixed offset without changing the file length.
			FileStream LdWinPE=new FileStream(LdPath,FileMode.Open);			//LDWinPE文件

			// Only a directory name other than the default is patched; the default is the loader's
			// built-in name.
			if(WXPE.Text!="WXPE" && WXPE.Text.Length==4)
			{
				bytes=System.Text.Encoding.ASCII.GetBytes(WXPE.Text);			//将WinPE目录转为字节
				LdWinPE.Seek(173307,SeekOrigin.Begin);						//指到LDWinPE的特定位置
				LdWinPE.Write(bytes,0,bytes.Length);							//设置WinPE目录
			}
			// Writing from index 2 skips the drive letter and colon, so "C:\boot\ntdetect.com" is
			// stored as "\boot\ntdetect.com".
			bytes=System.Text.Encoding.ASCII.GetBytes(NtDirXg.Text+"ntdetect.com");	//引导直接读取ntdetect.com即可,不能在内存中完成操作
			LdWinPE.Seek(254344,SeekOrigin.Begin);		//指到LDWinPE的特定位置
			LdWinPE.Write(bytes,2,bytes.Length-2);		//设置引导相关的文件位置
			bytes=System.Text.Encoding.ASCII.GetBytes(peName.Text+".ini");	//将WinPE的Ini名称转为字节
			LdWinPE.Seek(161952,SeekOrigin.Begin);		//指到LDWinPE的特定位置
			LdWinPE.Write(bytes,0,bytes.Length);			//设置WinPE的Ini名称
			// The ini path is stored without its drive prefix, e.g. "boot\peboot\ABCDE.ini".
			bytes=System.Text.Encoding.ASCII.GetBytes(WinPEIni.Remove(0,3));	//将WinPE的Ini路径转为字节
			LdWinPE.Seek(173106,SeekOrigin.Begin);		//指到LDWinPE的特定位置
			LdWinPE.Write(bytes,0,bytes.Length);			//设置WinPE的Ini路径
			LdWinPE.Flush();					//写入文件
			LdWinPE.Close();					//关闭文件
			toolStripProgressBar1.Value=90;
			if(addMenuFileCheck.Checked)
			{
				// Appends in gb2312 so the Chinese title is encoded for the menu; the boot\grub
				// folder must already exist on the install drive, or the constructor throws.
				StreamWriter grubMenuFile=new StreamWriter(peDriver.Text+"boot\\grub\\menu.lst",true,System.Text.Encoding.GetEncoding("gb2312"));
				grubMenuFile.WriteLine(Environment.NewLine);
				grubMenuFile.WriteLine("title >                         启动 "+peName.Text+" WinPE系统");
				grubMenuFile.WriteLine("map +1 (hd0)");
				// Example: "C:\boot\" becomes "C:/boot/", then "/boot/" after the drive is
				// removed, giving "/boot/LDABCDE".
				grubMenuFile.WriteLine("chainloader "+LdDirXg.Text.Replace("\\","/").Remove(0,2)+"LD"+peName.Text);
				grubMenuFile.WriteLine("boot");
				grubMenuFile.Flush();
				grubMenuFile.Close();
			}
			// bootfont.bin is copied only when the install drive does not already have one.
			if(copyBootfontCheck.Checked && !File.Exists(peDriver.SelectedItem.ToString()+"\\bootfont.bin"))
			{File.Copy(Application.StartupPath+"\\bootfont.bin",peDriver.SelectedItem.ToString()+"\\bootfont.bin");}
			toolStripProgressBar1.Value=100;
			MessageBox.Show("WinPE合盘完毕！");
		}

		/// <summary>
		/// Drive, folder and directory-name settings are left as they are, so another image can be
		/// merged onto the same setup.
		/// </summary>
		private void NewJoin_Click(object sender, System.EventArgs e)
		{
			peName.Text="";															//清空合盘名称
			peSrcDirName.Text="";													//清空镜像文件名称
			peOutDirName.Items.Clear();												//清空外置程序列表
		}


		private void peOutDirName_DoubleClick(object sender, System.EventArgs e)
		{
			peOutDirName.Items.Remove(peOutDirName.SelectedItem);					//清除列表中指定项
		}

		/// <summary>
		/// Opens JoinWinPE.chm by relative name, so the file is looked up from the process's
		/// working folder.
		/// </summary>
		private void Help_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(this,"JoinWinPE.chm");

		}

		/// <summary>
		/// Rebuilds the disk list from Win32_DiskDrive on every click. Only the last character of
		/// the device name is used, so a name ending in 0 gives "(hd0)". The size is in decimal
		/// gigabytes: 500107862016 bytes shows as "500GB".
		/// </summary>
		private void startDriver_Click(object sender, System.EventArgs e)
		{
			startDriver.Items.Clear();
			ManagementClass mc=new ManagementClass("Win32_DiskDrive");
			foreach (ManagementObject mo in mc.GetInstances()) 
			{
				string name="(hd"+mo.Properties["name"].Value.ToString().Remove(0,mo.Properties["name"].Value.ToString().Length-1)+")";
				string size=Math.Round(Convert.ToDouble(mo.Properties["size"].Value)/1000000000,0)+"GB";
				startDriver.Items.Add(name+mo.Properties["InterfaceType"].Value+"["+size+"]");
			}
		}

		/// <summary>
		/// Nothing happens without a selected disk. Remove(5) keeps "(hd0)" as GRUBINST.EXE's
		/// argument.
		/// </summary>
		private void toMBR_Click(object sender, System.EventArgs e)
		{
			if(startDriver.SelectedItem!=null)
			{
				DialogResult result=MessageBox.Show("你是否确认要在"+startDriver.SelectedItem.ToString()+"上写入引导代码？","引导代码",MessageBoxButtons.OKCancel);
				if(result==DialogResult.OK)
				{
					System.Diagnostics.Process.Start("GRUBINST.EXE",startDriver.SelectedItem.ToString().Remove(5));
				}
			}
		}

		/// <summary>
		/// Copies the contents of the g4d folder beside the program to the root of the chosen
		/// partition, then points the install drive and both path boxes at that partition's boot
		/// folder.
		/// </summary>
		private void loadGrldr_Click(object sender, System.EventArgs e)
		{
			if(startPartition.SelectedItem==null) 
			{return;}
			DialogResult result=MessageBox.Show("你是否确认要将Grub4dos安装到"+startPartition.SelectedItem.ToString()+"盘上？","加载Grub4dos",MessageBoxButtons.OKCancel);
			if(result==DialogResult.OK)
			{
				CopyFolder(Application.StartupPath+"\\g4d",startPartition.SelectedItem.ToString());			//copy东西
				MessageBox.Show("加载Grub4dos到"+startPartition.SelectedItem.ToString()+"盘完毕！");
				// Changing the index can raise peDriver_SelectedIndexChanged, which fills the same
				// paths; the lines below set them again whether or not the event ran.
				peDriver.SelectedIndex=startPartition.SelectedIndex;				//安装位置回到启动分区
				if(hideBoot.Checked)
				{
					// Uses peDriver, which is set back to the partition's index above.
					DirectoryInfo dir=new DirectoryInfo(peDriver.SelectedItem.ToString()+"boot\\");
					dir.Attributes |= FileAttributes.Hidden;//将目录属性设为隐藏
					FileInfo boot=new FileInfo(peDriver.SelectedItem.ToString()+"grldr");
					boot.Attributes |= FileAttributes.Hidden;//将文件属性设为隐藏
				}
				LdDirXg.Text=peDriver.SelectedItem.ToString()+"boot\\";
				NtDirXg.Text=peDriver.SelectedItem.ToString()+"boot\\";
				if(File.Exists(peDriver.SelectedItem.ToString()+"boot\\grub\\menu.lst"))
				{editMenu.Enabled=true;}else{editMenu.Enabled=false;}
			}

		}

		/// <summary>
		/// Opens help.chm by relative name, resolved against the process's working folder.
		/// </summary>
		private void viewHelp_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(this,"help.chm");
		}

		/// <summary>
		/// Shows one row of Win32_LogicalDisk details for the chosen partition. It then refills
		/// peDriver with the same filter so the two lists share indexes, and selects the matching
		/// entry.
		/// </summary>
		private void startPartition_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			listView1.Items.Clear();
			// Remove(2) turns DriveInfo text "C:\" into the key "C:".
			ManagementObject mo = new ManagementObject("Win32_LogicalDisk.DeviceID=\""+startPartition.SelectedItem.ToString().Remove(2)+"\"");				
			ListViewItem lvi = new ListViewItem(mo["DeviceID"].ToString()); //盘符
			lvi.SubItems.Add(Convert.ToString(mo["VolumeName"]));					//标签
			lvi.SubItems.Add(mo["Description"].ToString());				//描述
			lvi.SubItems.Add(Convert.ToString(mo["FileSystem"]));					//文件系统
			// Sizes are bytes divided by one billion and rounded, e.g. 64023257088 shows as
			// "64GB".
			string size=Math.Round(Convert.ToDouble(mo["size"])/1000000000,0)+"GB";				//最小单位就是字节吧
			string free=Math.Round(Convert.ToDouble(mo["FreeSpace"])/1000000000,0)+"GB";			//最小单位就是字节吧
			lvi.SubItems.Add(size);											//大小
			lvi.SubItems.Add(free);											//可用空间
			listView1.Items.Add(lvi);
			peDriver.Items.Clear();
			foreach (DriveInfo d in DriveInfo.GetDrives()) 
			{if(d.DriveType!=DriveType.CDRom) peDriver.Items.Add(d);}//过滤光盘
			peDriver.SelectedIndex=startPartition.SelectedIndex;

		}

		/// <summary>
		/// Refilled on every click so newly attached drives appear; CD-ROM drives are left out to
		/// keep the indexes aligned with peDriver.
		/// </summary>
		private void startPartition_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			startPartition.Items.Clear();
			foreach (DriveInfo d in DriveInfo.GetDrives()) 
			{if(d.DriveType!=DriveType.CDRom) startPartition.Items.Add(d);}//过滤光盘
		}

		/// <summary>
		/// Uses the same filter as startPartition_MouseClick so that both lists share indexes.
		/// </summary>
		private void peDriver_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			peDriver.Items.Clear();
			foreach (DriveInfo d in DriveInfo.GetDrives()) 
			{if(d.DriveType!=DriveType.CDRom) {peDriver.Items.Add(d);}}//过滤光盘
		}

		/// <summary>
		/// Opens the install drive's menu.lst in Notepad; the button is enabled only after that
		/// file was found.
		/// </summary>
		private void editMenu_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start("notepad.exe",peDriver.SelectedItem.ToString()+"boot\\grub\\menu.lst");
		}

		private void OverExit_Click(object sender, System.EventArgs e)
		{Close();}

		/// <summary>
		/// When the drive has a boot folder, both paths point to it. Otherwise they are cleared, so
		/// StartJoin_Click refuses to run until folders are picked.
		/// </summary>
		private void peDriver_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(Directory.Exists(peDriver.SelectedItem.ToString()+"boot"))
			{
				LdDirXg.Text=peDriver.SelectedItem.ToString()+"boot\\";
				NtDirXg.Text=peDriver.SelectedItem.ToString()+"boot\\";
			}
			else{LdDirXg.Text="";NtDirXg.Text="";}
			// Enables menu editing only when boot\grub\menu.lst exists on the selected drive.
			if(File.Exists(peDriver.SelectedItem.ToString()+"boot\\grub\\menu.lst"))
			{editMenu.Enabled=true;}else{editMenu.Enabled=false;}
		}
	}
}
