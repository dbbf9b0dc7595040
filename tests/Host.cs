using System;
using System.IO;
using DORLERO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AGPTests
{
	// The host's part for the tests: the example's installer settings, then a new AGP with a new project
	public static class Host
	{
		static Host()
		{
			Example.Program.Install();
		}

		// Answers the console questions (one per line) of the stand-in status/mapping windows
		public static AGP NewAGP(string answers = "")
		{
			Console.SetIn(new StringReader(answers));
			AGP agp = new AGP();
			agp.AddProj("test");
			return agp;
		}

		public static string TempDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "agptests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}
	}
}
