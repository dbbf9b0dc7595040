/*
 * Exposes the project's link databases as a collection by forwarding every member to the current
 * project in AGPVars.PROJ, so that field must be set before any member is used; the wrapper keeps
 * no state of its own.
 */
using System;

namespace DORLERO
{
	// Link database (v11.4.3)
	[System.Reflection.DefaultMember("Item")] // The default collection
	public class AGPDatabases
	{
		/// <summary>
		/// The internal constructor means only code in this assembly can create the wrapper.
		/// </summary>
		internal AGPDatabases()
		{
		}

		public void Add(string Name)
		{
			AGPVars.PROJ.AddLinkDb(Name);
		}

		public int Count()
		{
			return AGPVars.PROJ.LinkDBCount;
		}

		public void Delete(string Index)
		{
			AGPVars.PROJ.DeleteLinkDb(Index);
		}

		public AGPLinkDatabase Item(string Index)
		{
			return AGPVars.PROJ.LinkDBItem(Index);
		}

		public bool DBExist(string Index)
		{
			return AGPVars.PROJ.LinkDBExist(Index);
		}

		public string curName
		{
			get
			{
				return AGPVars.PROJ.curLinkDBName;
			}
		}

		public string curSeq
		{
			get
			{
				return AGPVars.PROJ.curLinkDBSeq;
			}
		}

		public AGPLinkDatabase Seq(int Index)
		{
			return AGPVars.PROJ.LinkDBSeq(Index);
		}
	}
}
