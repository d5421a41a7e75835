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
			int disks = Directory.GetDirectories("/sys/block").Count(block => Directory.Exists(block + "/device"));
			FormDriver.Run(form =>
			{
				ComboBox startDriver = FormDriver.Get<ComboBox>(form, "startDriver");
				FormDriver.Call(form, "startDriver_Click");
				Assert.NotEqual(0, disks);
				Assert.Equal(disks, startDriver.Items.Count);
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
				Assert.Equal(Path.GetTempPath().Remove(2), row.Text);
				Assert.Equal("Local Fixed Disk", row.SubItems[2].Text);
				Assert.Matches(@"^\d+GB$", row.SubItems[4].Text);
				Assert.Equal(0, peDriver.SelectedIndex);
				Assert.IsType<DriveInfo>(peDriver.SelectedItem);
			});
		}
	}
}
