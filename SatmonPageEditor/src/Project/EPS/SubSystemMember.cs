namespace SatmonPageEditor.Project.EPS
{
	/// <summary>
	/// A subsystem knows its name and a type (another subsystem, or telemetry)
	/// </summary>
	public class SubSystemMember
	{
		public string Name;
		public string Type;
	}
}
