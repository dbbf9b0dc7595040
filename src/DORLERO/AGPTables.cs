namespace DORLERO
{
	// Tables of a database (AGPDatabase.Tables)
	public class AGPTables
	{
	}
}
