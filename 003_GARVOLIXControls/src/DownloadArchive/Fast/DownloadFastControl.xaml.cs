/*
 * Code-behind for a form that takes a start date, end date, start time and end time. It lets the
 * time editors move through two-character fields with the arrow keys and spin buttons. It also
 * checks that the combined start moment is strictly before the combined end moment. The
 * constructor connects all four editors to one validation handler, one lost-focus handler and one
 * edit-change handler. The validation handler detaches itself from the editor that raised it after
 * each run; the lost-focus and edit-change handlers attach it again and call DoValidate, so each
 * check runs on demand.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.Controls.Resources;
using DevExpress.XtraEditors.DXErrorProvider;

namespace GARVOLIX.Controls.DownloadArchive.Fast
{
    /// <summary>
    /// Interaction logic for DownloadFastControl.xaml
    /// </summary>
    public partial class DownloadFastControl
    {
        /// <summary>
        /// Reference point for turning both combined moments into seconds. The same value is
        /// subtracted from each moment, so comparing the seconds gives the same order as comparing
        /// the DateTimes directly.
        /// </summary>
        readonly DateTime _unixStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        public DownloadFastControl()
        {
            InitializeComponent();

            // validation
            StartDate.Validate += DateTime_OnValidate;
            EndDate.Validate += DateTime_OnValidate;
            EndDate.LostFocus += DateTime_OnLostFocus;
            StartDate.LostFocus += DateTime_OnLostFocus;

            StartTime.Validate += DateTime_OnValidate;
            EndTime.Validate += DateTime_OnValidate;
            EndTime.LostFocus += DateTime_OnLostFocus;
            StartTime.LostFocus += DateTime_OnLostFocus;

            //editValueChanged
            StartDate.EditValueChanged += DateTime_OnEditValueChanged;
            StartTime.EditValueChanged += DateTime_OnEditValueChanged;
            EndDate.EditValueChanged += DateTime_OnEditValueChanged;
            EndTime.EditValueChanged += DateTime_OnEditValueChanged;
        }

        /// <summary>
        /// Walks up to the nearest DateEdit above the clicked spin button and spins it. The caret
        /// index is saved first and reselected with length two afterwards, so the field under the
        /// caret (for example the minutes at index 3) stays selected for the next click.
        /// </summary>
        private void SpinButtonInfo_SpinDownClick(object sender, RoutedEventArgs e)
        {
            var spinButton = sender as SpinButton;
            var dateEdit = spinButton.VisualParents().First(t => t is DateEdit) as DateEdit;
            if (dateEdit != null)
            {
                var index = dateEdit.SelectionStart;
                dateEdit.SpinDown();
                dateEdit.Focus();
                dateEdit.SelectionStart = index;
                dateEdit.SelectionLength = 2;
            }
        }

        /// <summary>
        /// Same steps as the spin-down handler, but calls SpinUp.
        /// </summary>
        private void SpinButtonInfo_SpinUpClick(object sender, RoutedEventArgs e)
        {
            var spinButton = sender as SpinButton;
            var dateEdit = spinButton.VisualParents().First(t => t is DateEdit) as DateEdit;
            if (dateEdit != null)
            {
                var index = dateEdit.SelectionStart;
                dateEdit.SpinUp();
                dateEdit.Focus();
                dateEdit.SelectionStart = index;
                dateEdit.SelectionLength = 2;
            }
        }

        /// <summary>
        /// Selects the leading two-character field on focus, which matches the 0/3/6 offsets the
        /// key handler steps between.
        /// </summary>
        private void TimeInterval_OnGotFocus(object sender, RoutedEventArgs e)
        {
            var dateEdit = sender as DateEdit;
            if (dateEdit != null)
            {
                dateEdit.SelectionStart = 0;
                dateEdit.SelectionLength = 2;
            }
        }

        /// <summary>
        /// Moves the selection between two-character fields at offsets 0, 3 and 6. Right goes
        /// 0→3→6→0 and Left goes 0→6→3→0. If the caret is at any other offset, the selection is
        /// left unchanged.
        /// </summary>
        private void TimeInterval_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var dateEdit = sender as DateEdit;
            if (dateEdit != null)
            {
                //move right
                if (e.Key == Key.Right)
                {
                    var actualSelectedIndex = dateEdit.SelectionStart;

                    dateEdit.Focus();

                    switch (actualSelectedIndex)
                    {
                        case 0:
                            {
                                dateEdit.SelectionStart = 3;
                                dateEdit.SelectionLength = 2;
                            } break;
                        case 3:
                            {
                                dateEdit.SelectionStart = 6;
                                dateEdit.SelectionLength = 2;
                            } break;
                        case 6:
                            {
                                dateEdit.SelectionStart = 0;
                                dateEdit.SelectionLength = 2;
                            } break;
                    }
                }
                //move left
                else if (e.Key == Key.Left)
                {
                    var actualSelectedIndex = dateEdit.SelectionStart;

                    dateEdit.Focus();

                    switch (actualSelectedIndex)
                    {
                        case 0:
                            {
                                dateEdit.SelectionStart = 6;
                                dateEdit.SelectionLength = 2;
                            }
                            break;
                        case 3:
                            {
                                dateEdit.SelectionStart = 0;
                                dateEdit.SelectionLength = 2;
                            } break;
                        case 6:
                            {
                                dateEdit.SelectionStart = 3;
                                dateEdit.SelectionLength = 2;
                            } break;
                    }
                }
            }
            // Marks every key-up as handled, including keys other than Left and Right and senders
            // that are not a DateEdit.
            e.Handled = true;
        }

        /// <summary>
        /// Builds each moment from a date editor's date part and a time editor's hour, minute and
        /// second, passed to NewDate; milliseconds are dropped. An empty editor converts to
        /// DateTime.MinValue. Example: start and end on the same day, both at 10:00:00, give equal
        /// seconds, so the interval error is set on the sender. A start that is strictly earlier
        /// clears the errors on all four editors.
        /// </summary>
        private void DateTime_OnValidate(object sender, ValidationEventArgs e)
        {
            var actual = sender as DateEdit;
            if (actual != null)
            {
                // time validation 
                var tStart = Convert.ToDateTime(StartTime.EditValue);
                var tEnd = Convert.ToDateTime(EndTime.EditValue);

                // start + end time
                var dtStart = Convert.ToDateTime(StartDate.EditValue).Date.NewDate(new TimeSpan(tStart.Hour, tStart.Minute, tStart.Second));
                var dtEnd = Convert.ToDateTime(EndDate.EditValue).Date.NewDate(new TimeSpan(tEnd.Hour, tEnd.Minute, tEnd.Second));

                var uStart = (dtStart - _unixStart).TotalSeconds;
                var uEnd = (dtEnd - _unixStart).TotalSeconds;

                if (uStart >= uEnd)
                {
                    e.IsValid = true;
                    e.SetError(UiCoreResource.DownloadFastDateTimeIntervalValidationError, ErrorType.Default);
                    e.Handled = true;
                    // After detaching, this editor is not validated again until a lost-focus or
                    // edit-change event attaches the handler once more.
                    actual.Validate -= DateTime_OnValidate;
                }
                else
                {
                    e.IsValid = true;
                    // All four editors are cleared, because the start/end pair is valid or invalid
                    // only as a whole.
                    if (StartDate.HasValidationError)
                        StartDate.ClearError();
                    if (EndDate.HasValidationError)
                        EndDate.ClearError();
                    if (StartTime.HasValidationError)
                        StartTime.ClearError();
                    if (EndTime.HasValidationError)
                        EndTime.ClearError();
                    actual.Validate -= DateTime_OnValidate;
                }
            }
        }

        /// <summary>
        /// Clears the errors on the other editors before checking again, so an interval error left
        /// on the other end of the pair does not remain after this value changes.
        /// </summary>
        private void DateTime_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var edit = sender as DateEdit;
            if (edit != null)
            {
                StartTime.ClearError();
                StartDate.ClearError();
                EndDate.ClearError();

                StartTime.ClearError();
                EndTime.ClearError();

                edit.Validate += DateTime_OnValidate;

                edit.DoValidate();
            }
        }

        /// <summary>
        /// Attaches validation again and runs it on lost focus, which covers the case where the
        /// value did not change but the handler had already been detached.
        /// </summary>
        private void DateTime_OnLostFocus(object sender, RoutedEventArgs e)
        {
            var edit = sender as DateEdit;
            if (edit != null)
            {
                edit.Validate += DateTime_OnValidate;
                edit.DoValidate();
            }
        }
    }
}
