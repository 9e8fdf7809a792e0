/*
 * Gives an object's serialized string form for SQL.
 */
namespace SQLite
{
	public interface ISQLSerializer
	{
		string SerializedValue();
	}
}
