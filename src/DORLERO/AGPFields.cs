namespace DORLERO
{
	// Fields of a table (AGPTable.Fields)
	public class AGPFields
	{
		/// <summary>
		/// Initialized to an empty string rather than null on construction.
		/// </summary>
		public string TblName = string.Empty;
	}
}
