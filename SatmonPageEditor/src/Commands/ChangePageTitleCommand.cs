using System.Windows;
using SatmonPageEditor.Models;

namespace SatmonPageEditor.Commands
{
    /// <summary>
    /// Command for changing a page title.
    /// </summary>
    class ChangePageTitleCommand : ICommand
    {
        /// <summary>
        /// This defaults to false, unlike most other commands, which start as executable.
        /// </summary>
        bool mCanExecute;
        public bool CanExecute
        {
            get { return mCanExecute; }
            set { mCanExecute = value; }
        }

        readonly PageBase mPage;
        readonly string mTitle;
        string mPreviousTitle;
        MainWindow mMainWindow;

        /// <summary>
        /// Constructor that takes in the page and the title.
        /// </summary>
        /// <param name="page"></param>
        /// <param name="title"></param>
        public ChangePageTitleCommand(PageBase page, string title)
        {
            mPage = page;
            mTitle = title;
        }

        /// <summary>
        /// Gets the main window.
        /// </summary>
        public MainWindow MainWindow
        {
            get
            {
                if (mMainWindow == null)
                {
                    mMainWindow = (MainWindow)Application.Current.MainWindow;
                }

                return mMainWindow;
            }
        }

        /// <summary>
        /// Executes this command.
        /// </summary>
        public void Execute()
        {
            // The previous title is captured on each execute, so a redo after an undo records the
            // title that was current at that moment.
            mPreviousTitle = mPage.Title;
            mPage.Title = mTitle;
            // The window caption is kept in step with the page title, and undo restores it the
            // same way.
            MainWindow.Title = "Satmon Page Editor - " + mTitle;
        }

        /// <summary>
        /// Undoes a command.
        /// </summary>
        public void Undo()
        {
            mPage.Title = mPreviousTitle;
            MainWindow.Title = "Satmon Page Editor - " + mPreviousTitle;
        }
    }
}
