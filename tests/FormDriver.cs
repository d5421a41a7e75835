using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using WindowsApplication1;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JoinWinPE.Tests
{
	// Runs the form as Program.Main does and reaches its private controls and handlers.
	static class FormDriver
	{
		const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

		// Starts Program.Main; once the window is up, hands it to job, then closes it by 完毕退出.
		public static void Run(Action<Form1> job)
		{
			ExceptionDispatchInfo error = null;
			EventHandler idle = null;
			idle = delegate
			{
				Application.Idle -= idle;
				Form1 form = (Form1)Application.OpenForms[0];
				try { job(form); }
				catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
				if (!form.IsDisposed) Call(form, "OverExit_Click");
			};
			Application.Idle += idle;
			try { typeof(Form1).Assembly.EntryPoint.Invoke(null, null); }
			finally { Application.Idle -= idle; }
			if (error != null) error.Throw();
		}

		// Answers each modal window that opens while act runs with answer, and gives their texts.
		public static List<string> Answering(DialogResult answer, Action act)
		{
			List<string> texts = new List<string>();
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form open in new List<Form>(Application.OpenForms.Cast<Form>()))
					if (open.Modal && open.DialogResult == DialogResult.None)
					{
						FieldInfo message = open.GetType().GetField("msgbox_text", Private);
						texts.Add(message != null ? (string)message.GetValue(open) : open.Text);
						open.DialogResult = answer;
					}
			};
			timer.Start();
			try { act(); }
			finally { timer.Dispose(); }
			return texts;
		}

		// A new folder under the temp folder, standing for a drive.
		public static string NewDrive()
		{
			string drive = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
			Directory.CreateDirectory(drive);
			return drive;
		}

		public static T Get<T>(Form1 form, string name)
		{
			return (T)typeof(Form1).GetField(name, Private).GetValue(form);
		}

		public static void Call(Form1 form, string handler)
		{
			typeof(Form1).GetMethod(handler, Private).Invoke(form, new object[] { form, EventArgs.Empty });
		}
	}
}
