/*
 * A WPF properties panel for editing a StateIndicator: the name, length and default colour fields,
 * and a list of states, each with an expression and a colour. The list holds copies of the model's
 * states. Any edit to it is turned into ChangeStatesCommand objects and run through the view
 * controller, never written to the model directly. A suppress flag keeps the panel's own reloads
 * from the model from being sent back as commands. Field edits work the same way, with one
 * property-update command per selected StateIndicator, grouped in a MacroCommand. Column headers
 * sort the list and show a triangle adorner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using SatmonPageEditor.Commands;
using SatmonPageEditor.Commands.Alphanumeric;
using SatmonPageEditor.Controllers;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Utils;
using SatmonPageEditor.ValidationRules;
using SatmonPageEditor.Views.Alphanumeric;
using DColor = System.Drawing.Color;

namespace SatmonPageEditor.UserControls
{
    /// <summary>
    /// Interaction logic for StateIndicatorProperties.xaml
    /// </summary>
    public partial class StateIndicatorProperties : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The model being edited; its PropertyChanged event is subscribed only while it is
        /// assigned here.
        /// </summary>
        private StateIndicator mStateIndicator;
        /// <summary>
        /// The rows shown in the list, kept as copies of the model's states; readonly so the
        /// CollectionChanged subscription made in the constructor stays valid.
        /// </summary>
        private readonly ObservableCollection<State> mStates = new ObservableCollection<State>();
        private static StateIndicatorProperties mStateIndicatorProperties;
        /// <summary>
        /// The header sorted last and the adorner drawn on it; both stay null until the first
        /// header click.
        /// </summary>
        private GridViewColumnHeader mCurSortCol;
        private SortAdorner mCurAdorner;

        /// <summary>
        /// Starts true so that no command can be issued before the constructor has subscribed and
        /// finished; UpdateStates also sets it while it refills the rows.
        /// </summary>
        private bool mSuppressCollectionChanged = true;

        public StateIndicatorProperties()
        {
            InitializeComponent();

            mStates.CollectionChanged += mStates_CollectionChanged;
            mSuppressCollectionChanged = false;
        }

        /// <summary>
        /// Only Add and Remove actions change per-row subscriptions; other actions, such as the
        /// Reset raised by Clear, leave them unchanged.
        /// </summary>
        void mStates_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if ( e.Action == NotifyCollectionChangedAction.Remove )
            {
                foreach( State lState in e.OldItems )
                {
                    lState.PropertyChanged -= item_PropertyChanged;
                } // foreach( State lState in e.OldItems )
            } // if ( e.Action == NotifyCollectionChangedAction.Remove )
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (State lState in e.NewItems)
                {
                    lState.PropertyChanged += item_PropertyChanged;
                } // foreach( State lState in e.NewItems )
            } // else if (e.Action == NotifyCollectionChangedAction.Add)

            // Each selected element whose Tag is a StateIndicator gets its own ChangeStatesCommand
            // with a snapshot of the current rows, and all of them run as one MacroCommand. For
            // example, three selected elements of which two are state indicators give a macro of
            // two commands. If none qualify, an empty macro is still executed.
            if ( !mSuppressCollectionChanged )
            {
                List<ICommand> lCommands = new List<ICommand>();
                foreach ( FrameworkElement lControl in SelectionManager.SelectedItems )
                {
                    StateIndicator lStateIndicator = lControl.Tag as StateIndicator;
                    if ( lStateIndicator != null )
                    {
                        ICommand lCommand = new ChangeStatesCommand(lStateIndicator, mStates.ToList());
                        lCommands.Add(lCommand);
                    } // if ( lStateIndicator != null )
                } // foreach ( FrameworkElement lControl in SelectionManager.SelectedItems )

                Controller.Command = new MacroCommand(lCommands);
                Controller.ExecuteCommand();
            } // if ( !mSuppressCollectionChanged )
        }

        /// <summary>
        /// Raised when a field of a row changes, such as a colour set by ColorButtonClick. It sends
        /// the whole row list to every selected state indicator in the same way as a list change.
        /// </summary>
        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!mSuppressCollectionChanged)
            {
                List<ICommand> lCommands = new List<ICommand>();
                foreach (FrameworkElement lControl in SelectionManager.SelectedItems)
                {
                    StateIndicator lStateIndicator = lControl.Tag as StateIndicator;
                    if (lStateIndicator != null)
                    {
                        ICommand lCommand = new ChangeStatesCommand(lStateIndicator, mStates.ToList());
                        lCommands.Add(lCommand);
                    } // if ( lStateIndicator != null )
                } // foreach ( FrameworkElement lControl in SelectionManager.SelectedItems )

                Controller.Command = new MacroCommand(lCommands);
                Controller.ExecuteCommand();
            } // if (!mSuppressCollectionChanged)
        }

        public MainWindow MainWindow { get { return (MainWindow)(Application.Current.MainWindow); } }

        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public static StateIndicatorProperties Instance
        {
            get
            {
                if ( mStateIndicatorProperties == null )
                {
                    mStateIndicatorProperties = new StateIndicatorProperties();
                } // if ( mStateIndicatorProperties == null )

                return mStateIndicatorProperties;
            } // get
        } // public static StateIndicatorProperties Instance

        private ANDController Controller
        {
            get
            {
                return ViewManager.Instance.Controller;
            }
        }

        private SelectionManager SelectionManager
        {
            get
            {
                return ViewManager.Instance.SelectionManager;
            }
        }

        public StateIndicator StateIndicator
        {
            get
            {
                return mStateIndicator;
            }
            // Detaches from the old model before attaching to the new one, so edits to an earlier
            // indicator no longer reload the rows. Assigning null leaves the current rows as they
            // are.
            set
            {
                if (mStateIndicator != null )
                {
                    mStateIndicator.PropertyChanged -= mStateIndicator_PropertyChanged;
                } // if (mStateIndicator != null )

                mStateIndicator = value;

                if (mStateIndicator != null )
                {
                    mStateIndicator.PropertyChanged += mStateIndicator_PropertyChanged;

                    // Fill mStates
                    UpdateStates();
                } // if (mStateIndicator != null )
            }
        }

        /// <summary>
        /// Any property change on the model rebuilds the whole row list.
        /// </summary>
        void mStateIndicator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateStates();
        }

        /// <summary>
        /// Needs mStateIndicator to be set. The rows are new State objects with copied Expression
        /// and Color, so edits in the list never change the model's states directly.
        /// </summary>
        private void UpdateStates()
        {
            try
            {
                // While the flag is set, the Clear and Add calls below update row subscriptions
                // but issue no commands; finally clears it again even after the caught exception.
                mSuppressCollectionChanged = true;
                mStates.Clear();
                foreach (State lState in mStateIndicator.States)
                {
                    State lTmpState = new State()
                    {
                        Expression = lState.Expression,
                        Color = lState.Color
                    };
                    mStates.Add(lTmpState);
                } // foreach (State lState in mStateIndicator.States)
            }
            catch (InvalidOperationException)
            {
                // if the enumeration has been changed after we started it, we may
                // get an exception. since this is just updating the text box, ignore
            }
            finally
            {
                mSuppressCollectionChanged = false;
            }
        }

        /// <summary>
        /// Applies only a positive integer. Text such as "0", "-3" or "abc" is ignored, and the
        /// bound value stays unchanged.
        /// </summary>
        private void siLength_LostFocus(object sender, RoutedEventArgs e)
        {
            int lLength;
            if (int.TryParse(siLength.Text, out lLength) && lLength > 0)
            {
                List<ICommand> lCommands = new List<ICommand>();
                foreach (FrameworkElement lControl in SelectionManager.SelectedItems)
                {
                    StateIndicator lStateIndicator = lControl.Tag as StateIndicator;
                    if (lStateIndicator != null)
                    {
                        ICommand lCommand = UpdatePropertyCommandFactory.CreateCommand<int>(lStateIndicator, "Length", int.Parse(siLength.Text));
                        lCommands.Add(lCommand);
                    } // if ( lStateIndicator != null )
                } // foreach ( FrameworkElement lControl in SelectionManager.SelectedItems )

                Controller.Command = new MacroCommand(lCommands);
                Controller.ExecuteCommand();
            } // if (int.TryParse(siLength.Text, out lLength) && lLength > 0)
        }

        /// <summary>
        /// The typed text is passed through the database's GetMnemonic and the result is stored as
        /// ParamName on every selected indicator. The bindings are then created again.
        /// </summary>
        private void siParamName_LostFocus(object sender, RoutedEventArgs e)
        {
            List<ICommand> lCommands = new List<ICommand>();
            foreach (FrameworkElement lControl in SelectionManager.SelectedItems)
            {
                StateIndicator lStateIndicator = lControl.Tag as StateIndicator;
                if (lStateIndicator != null)
                {
                    ICommand lCommand = UpdatePropertyCommandFactory.CreateCommand<string>(lStateIndicator, "ParamName",
                        MainWindow.Database.GetMnemonic(siParamName.Text));
                    lCommands.Add(lCommand);
                } // if ( lStateIndicator != null )
            } // foreach ( FrameworkElement lControl in SelectionManager.SelectedItems )

            Controller.Command = new MacroCommand(lCommands);
            Controller.ExecuteCommand();

            UpdateBindings();
        }

        /// <summary>
        /// The dialog starts from the shared custom colours, and they are saved back only on OK.
        /// The chosen colour is stored as a string in the BackColor property of every selected
        /// indicator.
        /// </summary>
        private void siDefaultColor_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.ColorDialog lColorDialog = new System.Windows.Forms.ColorDialog();
            CustomColors lColors = CustomColors.Instance;
            lColorDialog.CustomColors = lColors.Colors;

            if ( lColorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK )
            {
                lColors.Colors = lColorDialog.CustomColors;

                DColor lDColor = lColorDialog.Color;

                List<ICommand> lCommands = new List<ICommand>();
                foreach (FrameworkElement lControl in SelectionManager.SelectedItems)
                {
                    StateIndicator lStateIndicator = lControl.Tag as StateIndicator;
                    if (lStateIndicator != null)
                    {
                        ICommand lCommand = UpdatePropertyCommandFactory.CreateCommand<string>(lStateIndicator, "BackColor", ColorUtils.ColorToString(lDColor) );
                        lCommands.Add(lCommand);
                    } // if ( lStateIndicator != null )
                } // foreach ( FrameworkElement lControl in SelectionManager.SelectedItems )

                Controller.Command = new MacroCommand(lCommands);
                Controller.ExecuteCommand();
            } // if ( lColorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK )
        }

        /// <summary>
        /// Binds the three fields to mStateIndicator, so it must be set first. Length edits pass
        /// through the greater-than-zero validation rule, and the colour button's content is built
        /// from the DefaultColor string by a converter.
        /// </summary>
        public void CreateBindings()
        {
            // Parameter Name
            DataBindingUtils.CreateBinding(mStateIndicator, StateIndicator.ParamNameProperty,
                siParamName, TextBox.TextProperty,
                ConverterFactory.GetParamNameToStringConverter() , true);

            // Length
            DataBindingUtils.CreateBinding(mStateIndicator, StateIndicator.LengthProperty,
                siLength, TextBox.TextProperty,
                ValidationRuleFactory.GetIntegerGreaterZeroValidationRule() );

            DataBindingUtils.CreateBinding(mStateIndicator, StateIndicator.DefaultColorProperty,
                this.siDefaultColor, Button.ContentProperty,
                ConverterFactory.GetColorStringToColorButtonConverter());
        }

        public void UpdateBindings()
        {
            CreateBindings();
        }

        public ObservableCollection<State> States
        {
            get { return mStates; }
        }

        /// <summary>
        /// Adding the blank row raises CollectionChanged, which sends the extended list to the
        /// selected indicators. UpdateStates then reloads the rows from the model.
        /// </summary>
        public void AddRowClick(Object sender, RoutedEventArgs e)
        {
            mStates.Add(new State());
            UpdateStates();
        }

        /// <summary>
        /// Removing the row issues a ChangeStatesCommand with the shortened list; the rebuild after
        /// it then reloads the rows from the model, as in AddRowClick. Nothing happens when no row
        /// is selected.
        /// </summary>
        public void DeleteRowClick(Object sender, RoutedEventArgs e)
        {
            State lState = stateListView.SelectedItem as State;
            if ( lState != null && mStates.Contains(lState) )
            {
                mStates.Remove(lState);
                UpdateStates();
            } // if ( lState != null && mStates.Contains(lState) )
        }

        /// <summary>
        /// The header's Tag names the State property to sort by. The previous arrow and sort are
        /// removed before the new one is applied, so only one column is ever sorted.
        /// </summary>
        private void SortClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader lColumnHeader = sender as GridViewColumnHeader;
            string lSortBy = lColumnHeader.Tag as string;
            if ( mCurSortCol != null )
            {
                AdornerLayer.GetAdornerLayer(mCurSortCol).Remove(mCurAdorner);
                stateListView.Items.SortDescriptions.Clear();
            }

            // Clicking the same header while it is ascending switches it to descending, and any
            // other click sorts ascending. For example, clicking Color three times gives
            // ascending, descending, then ascending again.
            ListSortDirection lNewDir = ListSortDirection.Ascending;
            if (mCurSortCol == lColumnHeader && mCurAdorner.Direction == lNewDir)
                lNewDir = ListSortDirection.Descending;

            mCurSortCol = lColumnHeader;
            mCurAdorner = new SortAdorner(mCurSortCol, lNewDir);
            AdornerLayer.GetAdornerLayer(mCurSortCol).Add(mCurAdorner);
            stateListView.Items.SortDescriptions.Add(new SortDescription(lSortBy, lNewDir));
        }

        /// <summary>
        /// The chosen colour is set only on the selected row. That raises the row's
        /// PropertyChanged, and item_PropertyChanged turns it into commands. With no row selected,
        /// only the custom colours are saved.
        /// </summary>
        private void ColorButtonClick(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.ColorDialog lColorDialog = new System.Windows.Forms.ColorDialog();
            CustomColors lColors = CustomColors.Instance;
            lColorDialog.CustomColors = lColors.Colors;

            if ( lColorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK )
            {
                lColors.Colors = lColorDialog.CustomColors;

                DColor lColor = lColorDialog.Color;
            
                State lState = stateListView.SelectedItem as State;

                if ( lState != null && mStates.Contains(lState) )
                {
                    lState.Color = ColorUtils.ColorToString(lColor);
                } // if ( lState != null && mStates.Contains(lState) )
            } // if ( lColorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK )
        }

        /// <summary>
        /// Draws a small black triangle near the right edge of a column header to show the sort
        /// direction.
        /// </summary>
        public class SortAdorner : Adorner
        {
            /// <summary>
            /// Both shapes are 10 wide and 5 high; the ascending one has its tip at the top, and
            /// the descending one has its tip at the bottom.
            /// </summary>
            private static readonly Geometry mAscGeometry =
                    Geometry.Parse("M 0,5 L 10,5 L 5,0 Z");
            private static readonly Geometry mDescGeometry =
                    Geometry.Parse("M 0,0 L 10,0 L 5,5 Z");

            public ListSortDirection Direction { get; private set; }

            public SortAdorner(UIElement element, ListSortDirection dir)
                : base(element)
            {
                this.Direction = dir;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                base.OnRender(drawingContext);

                // Headers narrower than 20 get no arrow, so the triangle never covers the header's
                // left edge.
                if (AdornedElement.RenderSize.Width < 20)
                    return;

                // Places the triangle 15 from the right edge and centres it vertically. A 100 by
                // 25 header gives an offset of (85, 10), so the triangle spans x 85 to 95 and y 10
                // to 15.
                drawingContext.PushTransform(
                  new TranslateTransform(
                      AdornedElement.RenderSize.Width - 15,
                      (AdornedElement.RenderSize.Height - 5) / 2));

                drawingContext.DrawGeometry(Brushes.Black, null,
                  Direction == ListSortDirection.Ascending ? mAscGeometry : mDescGeometry);

                // Pops the transform pushed above, so later drawing is not shifted.
                drawingContext.Pop();
            }
        }
    }
}
