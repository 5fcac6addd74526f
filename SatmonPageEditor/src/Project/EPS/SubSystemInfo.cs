using System.Collections;

namespace SatmonPageEditor.Project.EPS
{
	/// <summary>
	/// Holds the name, description and subsystems of a subsystem
	/// </summary>
	public class SubSystemInfo
	{
		public SubSystemInfo()
		{
		}
		public string Name;
		public string Description;
		public ArrayList SubSystems=new ArrayList();

	}
}
