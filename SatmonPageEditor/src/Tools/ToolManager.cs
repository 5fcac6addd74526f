using System.Collections.Generic;

namespace SatmonPageEditor.Tools
{
    /// <summary>
    /// Holds every drawing tool by its ID and keeps exactly one of them active. Switching tools
    /// ends the old one before the new one begins, so each tool's mouse handlers are hooked once.
    /// </summary>
    public class ToolManager
    {
        #region Vars
        /// <summary>singleton instance</summary>
        private static ToolManager mToolManager;
        /// <summary>registered tools by ID</summary>
        private Dictionary<string, ITool> mTools = new Dictionary<string, ITool>();
        /// <summary>active tool, null until the first SetCurrentTool</summary>
        private ITool mCurrentTool = null;
        #endregion

        #region Events
        /// <summary>raised after a tool has begun</summary>
        public event ToolChangedHandler ToolChanged;
        #endregion

        #region Constructors
        public static ToolManager Instance
        {
            get
            {
                if (mToolManager == null)
                {
                    mToolManager = new ToolManager();
                }
                return mToolManager;
            }
        }

        private ToolManager()
        {
        }
        #endregion

        #region Attributes
        /// <summary>the active tool</summary>
        public ITool CurrentTool
        {
            get { return mCurrentTool; }
        }
        #endregion

        #region Methods
        /// <summary>Registers a tool under its ID</summary>
        public void Add(ITool tool)
        {
            mTools[tool.ID] = tool;
        }

        /// <summary>
        /// Ends the active tool, begins the tool with the given ID and raises ToolChanged. Choosing
        /// the active tool again ends and begins it once more.
        /// </summary>
        public void SetCurrentTool(string id)
        {
            if (mCurrentTool != null)
            {
                mCurrentTool.End();
            }
            mCurrentTool = mTools[id];
            mCurrentTool.Begin();
            if (ToolChanged != null)
            {
                ToolChanged(mCurrentTool);
            }
        }
        #endregion
    }
}
