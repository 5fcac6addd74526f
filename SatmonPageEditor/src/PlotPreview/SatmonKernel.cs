using GALNONIX.Satmon.CoreLib;

namespace SatmonPageEditor.PlotPreview
{
    /// <summary>
    /// The editor's own local kernel for the plot preview. The preview's parameters generate their
    /// samples themselves, so no kernel host is contacted; this is the kernel the preview data
    /// source hands out. Lazily created singleton, not thread safe.
    /// </summary>
    public class SatmonKernel : ISatmonKernel
    {
        static SatmonKernel mSatmonKernel;

        #region Constructors

        SatmonKernel()
        {
        }

        #endregion //Constructors

        #region Properties

        public static ISatmonKernel Instance
        {
            get
            {
                mSatmonKernel ??= new SatmonKernel();
                return mSatmonKernel;
            }
        }

        #endregion //Properties
    }
}
