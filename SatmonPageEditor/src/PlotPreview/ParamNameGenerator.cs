/*
 * Hands out parameter names from one lazily created shared instance whose counter grows by one per
 * call.
 */
namespace SatmonPageEditor.PlotPreview
{
    public class ParamNameGenerator
    {
        static ParamNameGenerator mParamNameGenerator;

        int mCount;

        #region Constructors

        ParamNameGenerator()
        {
        }

        #endregion //Constructors

        #region Properties

        public static ParamNameGenerator Instance
        {
            get
            {
                mParamNameGenerator ??= new ParamNameGenerator();
                return mParamNameGenerator;
            }
        }

        #endregion //Properties

        /// <summary>
        /// The count is incremented before formatting, so the first call returns "param1" and the
        /// second "param2"; nothing here resets it.
        /// </summary>
        public string GetParamName()
        {
            mCount++;
            return "param" + mCount.ToString();
        }
    }
}
