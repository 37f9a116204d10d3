/// <summary>
/// Holds one static, mutable Hashtable reference shared by every user of SharedTables.
/// </summary>
internal class SharedTables
{
    internal static System.Collections.Hashtable Table;
}
