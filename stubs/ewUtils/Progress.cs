// Stand-in for the maker's ewUtils.Progress COM server (the host's status and question windows), on the console:
// status lines are printed, a question reads the answer from standard input.
using System;
using System.Collections.Generic;

namespace ewUtils
{
	public class Progress
	{
		private static Dictionary<int, string> Windows = new Dictionary<int, string>();
		private static int LastHandle = 0;

		public int ShowProgress(uint hWnd, string Title)
		{
			Windows[++LastHandle] = Title;
			Console.WriteLine("[" + Title + "]");
			return LastHandle;
		}

		public int ShowProgress2(uint hWnd, string Title)
		{
			return ShowProgress(hWnd, Title);
		}

		public void SetInfo(int Handle, string Info)
		{
			Console.WriteLine("  " + Info);
		}

		public void SetProgress(int Handle, short Value)
		{
			Console.WriteLine("  " + Value + "%");
		}

		public void CloseProgress(int Handle)
		{
			Windows.Remove(Handle);
		}

		public void BringToFront(int Handle)
		{
			string title;
			if (Windows.TryGetValue(Handle, out title))
				Console.WriteLine("[" + title + "]");
		}

		// Ask a question, returns the 0-based index of the button chosen (by number or caption), the first by default
		public int ShowProgress3(string Title, string Message, string Buttons)
		{
			string[] buttons = Buttons.Split(',');
			Console.WriteLine(Title + ": " + Message);
			for (int i = 0; i < buttons.Length; i++)
				Console.WriteLine("  " + (i + 1) + ". " + buttons[i]);
			return Math.Max(0, Choose(buttons));
		}

		// Read a choice from standard input: a 1-based number or a caption, -1 for none
		internal static int Choose(string[] Options)
		{
			string answer = (Console.ReadLine() ?? string.Empty).Trim();
			int i;
			if (int.TryParse(answer, out i) && i >= 1 && i <= Options.Length)
				return i - 1;
			return Array.FindIndex(Options, o => o.Equals(answer, StringComparison.OrdinalIgnoreCase));
		}
	}
}
