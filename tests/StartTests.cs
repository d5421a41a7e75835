/*
 * Starts the program and checks the window's title, icon width, start button text and disabled
 * menu editor, then that the exit handler disposes the form.
 */
using System.Windows.Forms;
using Xunit;

namespace JoinWinPE.Tests
{
	public class StartTests
	{
		[Fact]
		public void MainShowsTheWindowAndExitClosesIt()
		{
			FormDriver.Run(form =>
			{
				Assert.True(form.Visible);
				Assert.Equal("WinPE合盘大师  v2.0   by Mibetec", form.Text);
				Assert.Equal(32, form.Icon.Width);
				Assert.Equal("开始合盘", FormDriver.Get<Button>(form, "StartJoin").Text);
				Assert.False(FormDriver.Get<Button>(form, "editMenu").Enabled);
				FormDriver.Call(form, "OverExit_Click");
				Assert.True(form.IsDisposed);
			});
		}
	}
}
