// Stand-in for Windows' WMI (System.Management), which Mono does not implement. Built into the
// program only where the OS is not Windows. It answers the two queries that the form makes from
// this machine: Win32_DiskDrive from /sys/block, and Win32_LogicalDisk from DriveInfo.
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace System.Management
{
	public class ManagementClass
	{
		public ManagementClass(string path)
		{
		}

		[DllImport("libc")]
		static extern int readlink(string path, byte[] buffer, int size);

		// Win32_DiskDrive: each block device that has a device (not loop or ram devices), numbered
		// from 0 in name order.
		public List<ManagementObject> GetInstances()
		{
			List<ManagementObject> disks = new List<ManagementObject>();
			string[] blocks = Directory.GetDirectories("/sys/block");
			Array.Sort(blocks, StringComparer.Ordinal);
			foreach (string block in blocks)
			{
				if (!Directory.Exists(block + "/device"))
					continue;
				byte[] link = new byte[4096];
				int length = readlink(block + "/device/subsystem", link, link.Length);
				ManagementObject disk = new ManagementObject();
				disk.Add("Name", "\\\\.\\PHYSICALDRIVE" + disks.Count);
				disk.Add("Size", long.Parse(File.ReadAllText(block + "/size").Trim()) * 512);
				disk.Add("InterfaceType", length > 0 ? Path.GetFileName(Encoding.UTF8.GetString(link, 0, length)).ToUpper() : "");
				disks.Add(disk);
			}
			return disks;
		}
	}

	public class ManagementObject
	{
		// WMI matches property names without regard to case.
		readonly Dictionary<string, PropertyData> properties = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

		internal ManagementObject()
		{
		}

		// Win32_LogicalDisk.DeviceID="X": the drive that DriveInfo gives for X.
		public ManagementObject(string path)
		{
			string deviceID = path.Split('"')[1];
			DriveInfo drive = new DriveInfo(deviceID);
			Add("DeviceID", deviceID);
			Add("VolumeName", drive.VolumeLabel);
			Add("Description", Describe(drive.DriveType));
			Add("FileSystem", drive.DriveFormat);
			Add("Size", drive.TotalSize);
			Add("FreeSpace", drive.TotalFreeSpace);
		}

		static string Describe(DriveType type)
		{
			switch (type)
			{
				case DriveType.Removable: return "Removable Disk";
				case DriveType.Fixed: return "Local Fixed Disk";
				case DriveType.Network: return "Network Connection";
				case DriveType.CDRom: return "CD-ROM Disc";
				case DriveType.Ram: return "RAM Disk";
				default: return "Unknown";
			}
		}

		internal void Add(string name, object value)
		{
			properties[name] = new PropertyData(value);
		}

		public Dictionary<string, PropertyData> Properties
		{
			get { return properties; }
		}

		public object this[string propertyName]
		{
			get { return properties[propertyName].Value; }
		}
	}

	public class PropertyData
	{
		public PropertyData(object value)
		{
			Value = value;
		}

		public object Value { get; private set; }
	}
}
