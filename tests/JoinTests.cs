/*
 * Tests the join settings and the join itself through FormDriver, on fresh temp folders given as
 * drives. They cover filling the image and extra-file boxes, the folder choices, and the install
 * drive filling the boot paths. They also cover each message StartJoin_Click gives before writing
 * anything. A full join is checked for copying files, writing the ini, patching the loader at
 * fixed offsets and appending a menu entry. CutFile is called directly to check its split point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace JoinWinPE.Tests
{
	// 合盘设置 and 开始合盘.
	public class JoinTests
	{
		[Fact]
		public void StartJoinInSameFolderModeCopiesWritesAndPatches()
		{
			// The drive already has boot/grub/menu.lst, so choosing it as install drive fills the
			// boot paths; each source file holds its own path as text so every copy can be traced.
			string drive = FormDriver.NewDrive();
			Directory.CreateDirectory(drive + "boot/grub");
			File.WriteAllText(drive + "boot/grub/menu.lst", "# menu\n");
			Directory.CreateDirectory(drive + "src");
			string[] files = { drive + "src/WINPE.IS_", drive + "src/WINPE.INI", drive + "src/EXTRA.WIM" };
			foreach (string file in files) File.WriteAllText(file, file);
			// The boot folder ends in a backslash, as the form writes it, even though the drive
			// part uses forward slashes.
			string boot = drive + "boot\\";
			FormDriver.Run(form =>
			{
				ComboBox peDriver = FormDriver.Get<ComboBox>(form, "peDriver");
				// Adding and selecting the drive fires the selection handler, which fills LdDirXg
				// as asserted next.
				peDriver.Items.Add(drive);
				peDriver.SelectedIndex = 0;
				Assert.Equal(boot, FormDriver.Get<TextBox>(form, "LdDirXg").Text);
				FormDriver.Get<TextBox>(form, "peName").Text = "ABCDE";
				FormDriver.Get<TextBox>(form, "WXPE").Text = "MYPE";
				// The image goes in peSrcDirName and the other two files in the extras list; all
				// three land in boot/ABCDE.
				FormDriver.Get<TextBox>(form, "peSrcDirName").Text = files[0];
				FormDriver.Get<ListBox>(form, "peOutDirName").Items.AddRange(files.Skip(1).ToArray());
				// A second join with the same name and folder goes over the first.
				Assert.Equal(new[] { "WinPE合盘完毕！", "WinPE合盘完毕！" }, FormDriver.Answering(DialogResult.OK, () => { FormDriver.Call(form, "StartJoin_Click"); FormDriver.Call(form, "StartJoin_Click"); }));
			});
			// With both paths on the same boot folder, ntdetect.com is placed beside the loader.
			Assert.True(File.Exists(drive + "boot/ntdetect.com"));
			foreach (string file in files)
				Assert.Equal(file, File.ReadAllText(drive + "boot/ABCDE/" + Path.GetFileName(file)));
			// The rdpath drops the first three characters of the boot path, so C:\boot\ABCDE
			// becomes boot\ABCDE before \WINPE.IS_ is appended.
			Assert.Equal(new[]
			{
				"[SetupData]",
				"BootDevice=\"ramdisk(0)\"",
				"BootPath=\"\\MYPE\\SYSTEM32\\\"",
				"ABCDE.ini=\"/minint /fastdetect /rdexportascd /rdpath=" + (boot + "ABCDE").Remove(0, 3) + "\\WINPE.IS_\"",
			}, File.ReadAllLines(drive + "boot/peboot/ABCDE.ini"));
			// The loader is checked at four fixed byte offsets: the ini name, the ini path without
			// its first three characters, the four-letter boot folder and the ntdetect path.
			byte[] loader = File.ReadAllBytes(drive + "boot/LDABCDE");
			string iniPath = (boot + "peboot\\ABCDE.ini").Remove(0, 3);
			// Removing two characters keeps the leading separator, so C:\boot\ntdetect.com gives
			// \boot\ntdetect.com.
			string ntdetect = (boot + "ntdetect.com").Remove(0, 2);
			Assert.Equal("ABCDE.ini", Encoding.ASCII.GetString(loader, 161952, 9));
			Assert.Equal(iniPath, Encoding.ASCII.GetString(loader, 173106, iniPath.Length));
			Assert.Equal("MYPE", Encoding.ASCII.GetString(loader, 173307, 4));
			Assert.Equal(ntdetect, Encoding.ASCII.GetString(loader, 254344, ntdetect.Length));
			// Read as GB2312 because the title holds Chinese text; only the file's end is checked,
			// and the chainloader path is the boot folder with slashes and no drive letter, e.g.
			// C:\boot\ gives /boot/LDABCDE.
			string menu = File.ReadAllText(drive + "boot/grub/menu.lst", Encoding.GetEncoding("gb2312"));
			Assert.EndsWith("title >                         启动 ABCDE WinPE系统\nmap +1 (hd0)\nchainloader " + boot.Replace("\\", "/").Remove(0, 2) + "LDABCDE\nboot\n", menu);
		}

		[Fact]
		public void FolderChoicesEndInOneBackslash()
		{
			// A folder with no trailing separator, so the test shows the backslash being added.
			string folder = FormDriver.NewDrive() + "boot";
			Directory.CreateDirectory(folder);
			FormDriver.Run(form =>
			{
				TextBox LdDirXg = FormDriver.Get<TextBox>(form, "LdDirXg");
				TextBox NtDirXg = FormDriver.Get<TextBox>(form, "NtDirXg");
				FormDriver.Get<FolderBrowserDialog>(form, "Set_LdDirXgDialog").SelectedPath = folder;
				FormDriver.Answering(DialogResult.OK, () => FormDriver.Call(form, "Set_LdDirXg_Click"));
				// Choosing the loader folder adds one backslash and copies the value to NtDirXg;
				// choosing NtDirXg later changes only NtDirXg, and D:\ gets no second backslash.
				Assert.Equal(folder + "\\", LdDirXg.Text);
				Assert.Equal(folder + "\\", NtDirXg.Text);
				FormDriver.Get<FolderBrowserDialog>(form, "Set_NtDirXgDialog").SelectedPath = "D:\\";
				FormDriver.Answering(DialogResult.OK, () => FormDriver.Call(form, "Set_NtDirXg_Click"));
				Assert.Equal(folder + "\\", LdDirXg.Text);
				Assert.Equal("D:\\", NtDirXg.Text);
			});
		}

		[Fact]
		public void ImageAndExtraFilesFillTheirBoxes()
		{
			FormDriver.Run(form =>
			{
				ListBox peOutDirName = FormDriver.Get<ListBox>(form, "peOutDirName");
				FormDriver.Get<OpenFileDialog>(form, "Sel_peSrcDirNameDialog").FileName = "/pe/WINPE.IS_";
				FormDriver.Answering(DialogResult.OK, () => FormDriver.Call(form, "Sel_peSrcDirName_Click"));
				Assert.Equal("/pe/WINPE.IS_", FormDriver.Get<TextBox>(form, "peSrcDirName").Text);
				peOutDirName.Items.Add("/pe/A.INI");
				// Mono's file dialog keeps the chosen files in this field.
				OpenFileDialog add = FormDriver.Get<OpenFileDialog>(form, "Add_peOutDirNameDialog");
				typeof(FileDialog).GetField("fileNames", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(add, new[] { "/pe/A.INI", "/pe/B.WIM", "/pe/WINPE.IS_", "/pe/C.CFG" });
				FormDriver.Answering(DialogResult.OK, () => FormDriver.Call(form, "Add_peOutDirName_Click"));
				// A.INI, already listed, and WINPE.IS_, the chosen image, are left out; the rest
				// keep dialog order.
				Assert.Equal(new[] { "/pe/A.INI", "/pe/B.WIM", "/pe/C.CFG" }, peOutDirName.Items.Cast<string>());
				peOutDirName.SelectedItem = "/pe/B.WIM";
				// The delete button and a double-click both remove the selected item.
				FormDriver.Call(form, "Del_peOutDirName_Click");
				peOutDirName.SelectedItem = "/pe/A.INI";
				FormDriver.Call(form, "peOutDirName_DoubleClick");
				Assert.Equal(new[] { "/pe/C.CFG" }, peOutDirName.Items.Cast<string>());
				// Reset empties the list; NewJoin also clears the name and image boxes.
				FormDriver.Call(form, "Reset_peOutDirName_Click");
				Assert.Empty(peOutDirName.Items);
				peOutDirName.Items.Add("/pe/A.INI");
				FormDriver.Get<TextBox>(form, "peName").Text = "ABCDE";
				FormDriver.Call(form, "NewJoin_Click");
				Assert.Equal("", FormDriver.Get<TextBox>(form, "peName").Text);
				Assert.Equal("", FormDriver.Get<TextBox>(form, "peSrcDirName").Text);
				Assert.Empty(peOutDirName.Items);
			});
		}

		[Fact]
		public void StartJoinStopsOnEachMissingSettingAndWritesNothing()
		{
			string drive = FormDriver.NewDrive();
			FormDriver.Run(form =>
			{
				// Each call returns the texts of the message boxes shown, so one text means the
				// join stopped at that check.
				Func<List<string>> startJoin = () => FormDriver.Answering(DialogResult.OK, () => FormDriver.Call(form, "StartJoin_Click"));
				TextBox peName = FormDriver.Get<TextBox>(form, "peName");
				TextBox LdDirXg = FormDriver.Get<TextBox>(form, "LdDirXg");
				TextBox NtDirXg = FormDriver.Get<TextBox>(form, "NtDirXg");
				TextBox WXPE = FormDriver.Get<TextBox>(form, "WXPE");
				peName.Text = "ABCD";
				LdDirXg.Text = drive + "boot\\";
				NtDirXg.Text = drive + "boot\\";
				// Checks run in this order: five-letter name, four-letter boot folder, both paths
				// given, both on one drive, image given, install drive chosen; each step corrects
				// the setting before it.
				Assert.Equal(new[] { "【WinPE合盘名称】必须是五个英文字符！" }, startJoin());
				peName.Text = "ABCDE";
				WXPE.Text = "WXP";
				Assert.Equal(new[] { "【WinPE启动目录】必须是四个英文字符！" }, startJoin());
				WXPE.Text = "WXPE";
				LdDirXg.Text = "";
				Assert.Equal(new[] { "必须指定【启动引导文件放置位置】和【NTDETECT.COM放置位置】!" }, startJoin());
				LdDirXg.Text = drive + "boot\\";
				// NtDirXg moves to D: while LdDirXg stays on the temp drive.
				NtDirXg.Text = "D:\\boot\\";
				Assert.Equal(new[] { "【启动引导文件放置位置】和【NTDETECT.COM放置位置】不在一个盘上,\n\r合盘的WinPE将无法启动！" }, startJoin());
				NtDirXg.Text = drive + "boot\\";
				Assert.Equal(new[] { "无法合盘，缺少WinPE的镜像文件" }, startJoin());
				// The menu entry is checked, and it goes to the install drive, which is not chosen.
				FormDriver.Get<TextBox>(form, "peSrcDirName").Text = drive + "WINPE.IS_";
				Assert.Equal(new[] { "必须选择【WinPE安装位置】！" }, startJoin());
			});
			// No check may create anything, so the drive folder stays empty.
			Assert.Empty(Directory.GetFileSystemEntries(drive));
		}

		[Fact]
		public void InstallDriveFillsThePathsOnlyWithABootFolder()
		{
			// Only the first drive has boot/grub/menu.lst; the second is empty.
			string withBoot = FormDriver.NewDrive();
			Directory.CreateDirectory(withBoot + "boot/grub");
			File.WriteAllText(withBoot + "boot/grub/menu.lst", "");
			string without = FormDriver.NewDrive();
			FormDriver.Run(form =>
			{
				ComboBox peDriver = FormDriver.Get<ComboBox>(form, "peDriver");
				peDriver.Items.AddRange(new object[] { withBoot, without });
				peDriver.SelectedIndex = 0;
				Assert.Equal(withBoot + "boot\\", FormDriver.Get<TextBox>(form, "LdDirXg").Text);
				Assert.Equal(withBoot + "boot\\", FormDriver.Get<TextBox>(form, "NtDirXg").Text);
				Assert.True(FormDriver.Get<Button>(form, "editMenu").Enabled);
				// Switching to the drive without it clears both paths and disables the menu editor
				// again.
				peDriver.SelectedIndex = 1;
				Assert.Equal("", FormDriver.Get<TextBox>(form, "LdDirXg").Text);
				Assert.Equal("", FormDriver.Get<TextBox>(form, "NtDirXg").Text);
				Assert.False(FormDriver.Get<Button>(form, "editMenu").Enabled);
			});
		}

		[Fact]
		public void CutFileSplitsAfter249052Bytes()
		{
			string drive = FormDriver.NewDrive();
			// Ten bytes past the split point from a fixed seed, so the second part must be exactly
			// the last 10 bytes.
			byte[] big = new byte[249052 + 10];
			new Random(1).NextBytes(big);
			File.WriteAllBytes(drive + "big", big);
			// CutFile is public, so it is called directly while the form is open.
			FormDriver.Run(form => form.CutFile(drive + "big", drive + "small1", drive + "small2"));
			Assert.Equal(big.Take(249052), File.ReadAllBytes(drive + "small1"));
			Assert.Equal(big.Skip(249052), File.ReadAllBytes(drive + "small2"));
		}
	}
}
