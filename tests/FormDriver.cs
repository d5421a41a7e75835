using System;
using System.Collections.Generic;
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
