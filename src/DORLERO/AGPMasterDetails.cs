/*
 * Forwards every member to the project held in AGPVars.PROJ and keeps no state of its own. Its
 * results therefore depend on which project is set there, and one must be set before any call.
 */
namespace DORLERO
{
	using System;
	using System.Reflection;
	/// <summary>
	/// Makes Item the default member for late-bound callers, so a bare index call resolves to it.
	/// </summary>
	[DefaultMember("Item")]
	public class AGPMasterDetails 
	{
		
		public string curMasterTable
		{
			get
			{
				return AGPVars.PROJ.curMasterTable;
			}
		}
		public string curDetailTable 
		{
			get
			{
				return AGPVars.PROJ.curDetailTable;
			}
		}
		public int curSeq 
		{
			get
			{
				return AGPVars.PROJ.curMasterDetailSeq;
			}
		}

		public bool Add(string MasterTable, string DetailTable)
		{
			return AGPVars.PROJ.AddMasterDetail(MasterTable, DetailTable);
		}
		public int Count()
		{
			return AGPVars.PROJ.MasterDetailCount;
		}
		public void CheckSequence()
		{
			AGPVars.PROJ.CheckMasterDetailSequence();
		}
		public bool Delete(string MasterTable, string DetailTable)
		{
			return AGPVars.PROJ.DeleteMasterDetail(MasterTable, DetailTable);

		}
		public bool MasterDetailExist(string MasterTable, string DetailTable)
		{
			return AGPVars.PROJ.MasterDetailExist(MasterTable, DetailTable);
		}
		public AGPMasterDetail Item(string MasterTable, string DetailTable)
		{
			return AGPVars.PROJ.MasterDetailItem(MasterTable, DetailTable);
		}
		public AGPMasterDetail Seq(int Index)
		{
			return AGPVars.PROJ.MasterDetailSeq(Index);
		}
	}
}
