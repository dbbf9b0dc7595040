/*
 * Default-member collection over the project's extensions, with no state of its own: Add and Item
 * forward to AGPVars.PROJ.
 */
using System;

namespace DORLERO
{
	// Extensions
	[System.Reflection.DefaultMember("Item")] // The default collection
	public class AGPExtensions
	{
		internal AGPExtensions()
		{
		}

		public bool Add(string Name)
		{
			return AGPVars.PROJ.AddExtension(Name);
		}

		public AGPExtension Item(string Index)
		{
			return AGPVars.PROJ.ExtensionItem(Index);
		}
	}
}
