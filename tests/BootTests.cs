/*
 * Tests the boot settings by starting the program with FormDriver and reaching the form's private
 * controls and handlers by name. The disk list is compared with this machine's block devices. The
 * partition row and install drive are checked against the real temp folder. The Grub4dos install
 * is checked against the g4d files it copies.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace JoinWinPE.Tests
{
	// 启动设置: the disk list, the partition row and the boot files.
	public class BootTests
	{
		[Fact]
		public void DiskListFillsFromThisMachinesDisks()
		{
			// Counts only block devices that have a device folder, so the combo must hold exactly
			// that many entries.
			int disks = Directory.GetDirectories("/sys/block").Count(block => Directory.Exists(block + "/device"));
			FormDriver.Run(form =>
			{
				ComboBox startDriver = FormDriver.Get<ComboBox>(form, "startDriver");
				FormDriver.Call(form, "startDriver_Click");
				Assert.NotEqual(0, disks);
				Assert.Equal(disks, startDriver.Items.Count);
				// The first entry must be (hd0), a word, then the size in whole GB in brackets.
				Assert.Matches(@"^\(hd0\)\w+\[\d+GB\]$", startDriver.Items[0].ToString());
			});
		}

		[Fact]
		public void PartitionRowFillsAndInstallDriveFollows()
		{
			FormDriver.Run(form =>
			{
				ComboBox startPartition = FormDriver.Get<ComboBox>(form, "startPartition");
				ComboBox peDriver = FormDriver.Get<ComboBox>(form, "peDriver");
				ListView listView1 = FormDriver.Get<ListView>(form, "listView1");
				startPartition.Items.Add(Path.GetTempPath());
				startPartition.SelectedIndex = 0;
				ListViewItem row = listView1.Items[0];
				// The row's first cell holds only the first two characters of the chosen path.
				Assert.Equal(Path.GetTempPath().Remove(2), row.Text);
				Assert.Equal("Local Fixed Disk", row.SubItems[2].Text);
				Assert.Matches(@"^\d+GB$", row.SubItems[4].Text);
				// Choosing a partition also selects the first install drive, which holds a
				// DriveInfo rather than a string.
				Assert.Equal(0, peDriver.SelectedIndex);
				Assert.IsType<DriveInfo>(peDriver.SelectedItem);
			});
		}

		[Fact]
		public void LoadGrldrPutsTheBootFilesOnThePartitionAndFillsThePaths()
		{
			string drive = FormDriver.NewDrive();
			FormDriver.Run(form =>
			{
				ComboBox startPartition = FormDriver.Get<ComboBox>(form, "startPartition");
				ComboBox peDriver = FormDriver.Get<ComboBox>(form, "peDriver");
				startPartition.Items.Add(drive);
				startPartition.SelectedIndex = 0;
				// On Windows the partition list and the install drive list hold the same drive at one index.
				peDriver.Items[0] = drive;
				List<string> answered = FormDriver.Answering(DialogResult.OK, () => FormDriver.Call(form, "loadGrldr_Click"));
				Assert.Equal(new[] { "你是否确认要将Grub4dos安装到" + drive + "盘上？", "加载Grub4dos到" + drive + "盘完毕！" }, answered);
				Assert.Equal(drive + "boot\\", FormDriver.Get<TextBox>(form, "LdDirXg").Text);
				Assert.Equal(drive + "boot\\", FormDriver.Get<TextBox>(form, "NtDirXg").Text);
				Assert.True(FormDriver.Get<Button>(form, "editMenu").Enabled);
			});
			// Runs after Run returns, so the copied files are compared once the form has closed.
			Assert.Equal(File.ReadAllText("g4d/grldr"), File.ReadAllText(drive + "grldr"));
			Assert.Equal(File.ReadAllText("g4d/boot/grub/menu.lst"), File.ReadAllText(drive + "boot/grub/menu.lst"));
		}
	}
}
