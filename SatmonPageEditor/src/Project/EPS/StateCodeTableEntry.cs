namespace SatmonPageEditor.Project.EPS
{
	/// <summary>
	/// Maps a range of raw codes to a state name.
	/// </summary>
	public class StateCodeTableEntry
	{
		public StateCodeTableEntry()
		{
		}
		
		// the low bound for the code
		public int LowCode;

		// the high bound for the code
		public int HighCode;

		// The name associated with this code
		public string StateString;
	}
}
