using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace JoinWinPE.Tests
{
	// 合盘设置 and 开始合盘.
	public class JoinTests
	{
		static string Read(string file, long offset, int count)
		{
			byte[] bytes = File.ReadAllBytes(file);
			return Encoding.ASCII.GetString(bytes, (int)offset, count);
		}

		[Fact]
		public void StartJoinInSameFolderModeCopiesWritesAndPatches()
		{
			string drive = FormDriver.NewDrive();
			Directory.CreateDirectory(drive + "boot/grub");
			File.WriteAllText(drive + "boot/grub/menu.lst", "# menu\n");
			Directory.CreateDirectory(drive + "src");
			string[] files = { drive + "src/WINPE.IS_", drive + "src/WINPE.INI", drive + "src/EXTRA.WIM" };
			foreach (string file in files) File.WriteAllText(file, file);
			string boot = drive + "boot\\";
			FormDriver.Run(form =>
			{
				ComboBox peDriver = FormDriver.Get<ComboBox>(form, "peDriver");
				peDriver.Items.Add(drive);
				peDriver.SelectedIndex = 0;
				Assert.Equal(boot, FormDriver.Get<TextBox>(form, "LdDirXg").Text);
				FormDriver.Get<TextBox>(form, "peName").Text = "ABCDE";
				FormDriver.Get<TextBox>(form, "WXPE").Text = "MYPE";
				FormDriver.Get<TextBox>(form, "peSrcDirName").Text = files[0];
				FormDriver.Get<ListBox>(form, "peOutDirName").Items.AddRange(files.Skip(1).ToArray());
				Assert.Equal(new[] { "WinPE合盘完毕！" }, FormDriver.Answering(DialogResult.OK, () => FormDriver.Call(form, "StartJoin_Click")));
			});
			Assert.True(File.Exists(drive + "boot/ntdetect.com"));
			foreach (string file in files)
				Assert.Equal(file, File.ReadAllText(drive + "boot/ABCDE/" + Path.GetFileName(file)));
			Assert.Equal(new[]
			{
				"[SetupData]",
				"BootDevice=\"ramdisk(0)\"",
				"BootPath=\"\\MYPE\\SYSTEM32\\\"",
				"ABCDE.ini=\"/minint /fastdetect /rdexportascd /rdpath=" + (boot + "ABCDE").Remove(0, 3) + "\\WINPE.IS_\"",
			}, File.ReadAllLines(drive + "boot/peboot/ABCDE.ini"));
			string loader = drive + "boot/LDABCDE";
			string iniPath = (boot + "peboot\\ABCDE.ini").Remove(0, 3);
			string ntdetect = (boot + "ntdetect.com").Remove(0, 2);
			Assert.Equal("ABCDE.ini", Read(loader, 161952, 9));
			Assert.Equal(iniPath, Read(loader, 173106, iniPath.Length));
			Assert.Equal("MYPE", Read(loader, 173307, 4));
			Assert.Equal(ntdetect, Read(loader, 254344, ntdetect.Length));
			string menu = File.ReadAllText(drive + "boot/grub/menu.lst", Encoding.GetEncoding("gb2312"));
			Assert.EndsWith("title >                         启动 ABCDE WinPE系统\nmap +1 (hd0)\nchainloader " + boot.Replace("\\", "/").Remove(0, 2) + "LDABCDE\nboot\n", menu);
		}
	}
}
