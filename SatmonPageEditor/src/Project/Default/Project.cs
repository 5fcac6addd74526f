/*
 * Project that uses the Default database singleton and keeps all ProjectBase behaviour.
 */
namespace SatmonPageEditor.Project.Default
{
	public  class Project : ProjectBase
	{

        public Project()
        {
           mDatabase = Default.Database.Instance;
        }
	}
}
