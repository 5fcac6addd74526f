namespace SatmonPageEditor.Utils
{
    /// <summary>
    /// The custom colour palette shared by every colour dialog of the editor. The dialogs are
    /// seeded from Colors before they open and write it back on OK, so colours added in one
    /// dialog are offered in all the others for the rest of the session.
    /// </summary>
    public class CustomColors
    {
        #region Vars
        /// <summary>singleton instance</summary>
        private static CustomColors mCustomColors = null;
        /// <summary>the colours as the ColorDialog stores them (0x00BBGGRR); empty at the start</summary>
        private int[] mColors = new int[0];
        #endregion

        #region Attributes
        /// <summary>Singleton instance</summary>
        public static CustomColors Instance
        {
            get
            {
                if (mCustomColors == null)
                {
                    mCustomColors = new CustomColors();
                }
                return mCustomColors;
            }
        }

        /// <summary>the custom colours, in the form of System.Windows.Forms.ColorDialog.CustomColors</summary>
        public int[] Colors
        {
            get { return mColors; }
            set { mColors = value; }
        }
        #endregion

        /// <summary>Constructor</summary>
        private CustomColors()
        {
        }
    }
}
