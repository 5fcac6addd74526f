namespace SatmonPageEditor.Project.EPS
{
	/// <summary>
	/// Holds all important informations about a TLM point.
	/// </summary>
	public class TLMPointInfo
	{
		public TLMPointInfo()
		{
		}
		public string Mnemonic;
		public string AliasMnemonic;
		public string Description;
		/// <summary>
		/// ID is assigned from the shared counter, not read from the file.
		/// </summary>
		public int ID;
		public string Units;
		public TLMConversionType Conversion;
		public string TLMType;
		public int DataSize;
		
		// A table of state codes
		public StateCodeTableEntry[] StateCodeTable;
	}
}
