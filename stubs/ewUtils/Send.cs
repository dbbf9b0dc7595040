// Stand-in for the maker's ewUtils.Send COM server (the host's output window and command runner):
// messages go to the console, commands run with /bin/sh in the given folder.
using System;
using System.Diagnostics;
using System.IO;

namespace ewUtils
{
	public class Send
	{
		public int SendMessage(int hWnd, string Text, bool IsError)
		{
			(IsError ? Console.Error : Console.Out).Write(Text);
			return 0;
		}

		// Run a command and stream its output
		public void ExecuteSend(string Cmd, string Dir, int hWnd)
		{
			Process p = Start(Cmd, Dir);
			p.OutputDataReceived += (s, e) => { if (e.Data != null) SendMessage(hWnd, e.Data + "\n", false); };
			p.ErrorDataReceived += (s, e) => { if (e.Data != null) SendMessage(hWnd, e.Data + "\n", true); };
			p.BeginOutputReadLine();
			p.BeginErrorReadLine();
			p.WaitForExit();
		}

		// Run a command and return its output
		public string Execute(string Cmd, string Dir)
		{
			Process p = Start(Cmd, Dir);
			p.BeginErrorReadLine(); // drained, so a chatty command cannot block on a full pipe
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}

		private static Process Start(string Cmd, string Dir)
		{
			ProcessStartInfo psi = new ProcessStartInfo("/bin/sh", "-c \"" + Cmd.Replace("\"", "\\\"") + "\"");
			string dir = (Dir ?? string.Empty).Replace('\\', '/');
			if (Directory.Exists(dir))
				psi.WorkingDirectory = dir;
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			return Process.Start(psi);
		}
	}
}
