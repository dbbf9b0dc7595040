// Stand-in for the maker's ewUtils.MappingForm dialog (maps renamed tables/fields during a schema sync), on the console:
// for each item the options are listed and the choice is read from standard input; empty input leaves the item unmapped.
using System;
using System.Collections.Generic;

namespace ewUtils
{
	public class MappingForm
	{
		public string Caption { get; set; }
		public string Title { get; set; }
		public string LeftColumnCaption { get; set; }
		public string RightColumnCaption { get; set; }
		private List<string> Items = new List<string>();
		private List<string> Options = new List<string>();
		private Dictionary<string, string> Choices = new Dictionary<string, string>();

		public void AddItem(string Item)
		{
			Items.Add(Item);
		}

		public void AddOption(string Option)
		{
			Options.Add(Option);
		}

		public bool Execute()
		{
			Console.WriteLine(Caption + ": " + Title);
			for (int i = 0; i < Options.Count; i++)
				Console.WriteLine("  " + (i + 1) + ". " + Options[i]);
			foreach (string item in Items) {
				Console.WriteLine(LeftColumnCaption + " '" + item + "' - " + RightColumnCaption + " (number, empty for none)?");
				int i = Progress.Choose(Options.ToArray());
				Choices[item] = (i >= 0) ? Options[i] : string.Empty;
			}
			return true;
		}

		public string GetItem(string Item)
		{
			string choice;
			return Choices.TryGetValue(Item, out choice) ? choice : string.Empty;
		}
	}
}
