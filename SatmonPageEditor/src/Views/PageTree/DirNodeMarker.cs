namespace SatmonPageEditor.Views.PageTree
{
    /// <summary>
    /// The shared Tag of folder items in the parameter tree; parameter items carry their mnemonic
    /// string instead, which tells the two kinds apart.
    /// </summary>
    public class DirNodeMarker
    {
        private static readonly DirNodeMarker mInstance = new DirNodeMarker();

        private DirNodeMarker()
        {
        }

        public static DirNodeMarker Instance
        {
            get { return mInstance; }
        }
    }
}
