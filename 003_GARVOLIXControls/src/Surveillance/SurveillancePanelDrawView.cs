/*
 * Hosts a drawing panel whose window handle a media source renders into, inside a one-cell
 * TableLayoutPanel that can grow margin rows or columns. SetAspectRatio keeps the frame's
 * width-to-height ratio by sizing percent margins on both sides of the middle cell, or removes
 * them to stretch. The parameterless overload reapplies the last ratio after a resize. A hidden
 * mouse PTZ overlay is created with the view, and the inner panel can switch to a transparent mode
 * that skips background painting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GARVOLIX.ViewModels.Ptz;
using GARVOLIX.Controls.Surveillance.Base;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Utils;

namespace GARVOLIX.Controls.Surveillance
{
    public class SurveillancePanelDrawView : Panel
    {
        private readonly TableLayoutPanel _tableLayoutPanel;
        private readonly SurveillancePanelDraw _panel;

        /// <summary>
        /// Last mode and frame size given to SetAspectRatio, kept for the parameterless overload.
        /// </summary>
        private bool _isOriginal;
        private Size _size;


        public IntPtr DrawHandle
        {
            get
            {
                return _panel.Handle;
            }
        }

        public SurveillanceCellMousePtz SurveillanceCellMousePtz { get; private set; }


        public SurveillancePanelDrawView()
        {
            _tableLayoutPanel = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                Margin = new Padding(-2),
                ColumnCount = 1,
                RowCount = 1,
                BackColor = WinformStyleHelper.CellBackground
            };

            _panel = new SurveillancePanelDraw
            {
                Dock = DockStyle.Fill,
                Margin = new Padding(-2),
                BackColor = WinformStyleHelper.CellBackground
            };

            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            _tableLayoutPanel.Controls.Add(_panel);

            Controls.Add(_tableLayoutPanel);

            // The PTZ overlay starts hidden until SetPtzPanelVisible turns it on.
            SurveillanceCellMousePtz = new SurveillanceCellMousePtz(this) {IsVisible = false};
            Dock = DockStyle.Fill;
            BackColor = WinformStyleHelper.CellBackground;
        }



        /// <summary>
        /// Only original-ratio mode is reapplied, since in stretched mode the single 100% cell
        /// already fits any size; nothing happens before a size has been given.
        /// </summary>
        internal void SetAspectRatio()
        {
            if (!_isOriginal || _size == default(Size))
            {
                return;
            }

            SetAspectRatio(_isOriginal, _size);
        }

        /// <summary>
        /// An empty size is ignored and leaves the stored mode and size unchanged.
        /// </summary>
        internal void SetAspectRatio(bool isOriginal, Size size)
        {
            if (size == default(Size))
            {
                return;
            }

            _isOriginal = isOriginal;
            _size = size;

            // фактор ширины к высоте оригинального изображения
            var originalFactor = (float)size.Width / size.Height;
            // фактор ширины к высоте окна рендэринга
            var drawFactor = (float)Width / Height;

            // A NaN ratio falls back to the stretched layout, the same as isOriginal false.
            if (isOriginal && !originalFactor.Equals(Single.NaN))
            {
                float p;

                // A wider window gets side margins. For an 800x400 panel and a 640x480 frame, p =
                // 100*(800-533.3)/800/2 = 16.7, so the columns are 16.7%, 66.7% and 16.7%, and the
                // picture is 533 px wide, which is 4:3 at 400 px high.
                if (drawFactor > originalFactor)
                {
                    p = 100f * (Width - Height * originalFactor) / Width / 2;
                    ClearRowMargin();
                    AddColumnMargin(p);
                }
                else
                {
                    // A taller window gets top and bottom margins: for a 400x400 panel and a 4:3
                    // frame, p = 100*(400-300)/400/2 = 12.5, leaving a 75% middle row 300 px high.
                    p = 100f * (Height - Width / originalFactor) / Height / 2;
                    ClearColumnMargin();
                    AddRowMargin(p);
                }
            }
            else
            {
                // Stretched mode drops both margins and puts every child back in the single cell.
                ClearRowMargin();
                ClearColumnMargin();

                foreach (Control control in _tableLayoutPanel.Controls)
                {
                    _tableLayoutPanel.SetCellPosition(control, new TableLayoutPanelCellPosition(0, 0));
                }
            }
        }

        internal void SetPtzMouseControl(IPtzVm ptzVm)
        {
            SurveillanceCellMousePtz.SetPtz(ptzVm);
        }


        public void SetBackColor(Color color)
        {
            _panel.SetBackColor(color);
        }

        public void SetPtzPanelVisible(bool isVisible)
        {
            SurveillanceCellMousePtz.IsVisible = isVisible;
        }





        /// <summary>
        /// The first call grows the table to three columns, inserting a margin style before and
        /// after and moving children into the middle column; later calls only resize the two
        /// margins.
        /// </summary>
        private void AddColumnMargin(float procentMargin)
        {
            if (_tableLayoutPanel.ColumnStyles.Count == 1)
            {
                _tableLayoutPanel.ColumnCount = 3;
                _tableLayoutPanel.ColumnStyles.Insert(0, new ColumnStyle(SizeType.Percent, procentMargin));
                foreach (Control control in _tableLayoutPanel.Controls)
                {
                    _tableLayoutPanel.SetCellPosition(control, new TableLayoutPanelCellPosition(1, 0));
                }
                _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, procentMargin));
            }
            else
            {
                _tableLayoutPanel.ColumnStyles[0].Width = procentMargin;
                _tableLayoutPanel.ColumnStyles[2].Width = procentMargin;
            }
            // The middle column always gets the remaining 100-2p percent, so 16.7 on each side
            // leaves 66.6.
            _tableLayoutPanel.ColumnStyles[1].Width = (100 - procentMargin * 2);
        }

        /// <summary>
        /// Works like AddColumnMargin, but for rows, moving children into the middle row.
        /// </summary>
        private void AddRowMargin(float procentMargin)
        {
            if (_tableLayoutPanel.RowStyles.Count == 1)
            {
                _tableLayoutPanel.RowCount = 3;
                _tableLayoutPanel.RowStyles.Insert(0, new RowStyle(SizeType.Percent, procentMargin));

                foreach (Control control in _tableLayoutPanel.Controls)
                {
                    _tableLayoutPanel.SetCellPosition(control, new TableLayoutPanelCellPosition(0, 1));
                }

                _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, procentMargin));
            }
            else
            {
                _tableLayoutPanel.RowStyles[0].Height = procentMargin;
                _tableLayoutPanel.RowStyles[2].Height = procentMargin;
            }

            _tableLayoutPanel.RowStyles[1].Height = (100 - procentMargin * 2);
        }

        /// <summary>
        /// Index 2 is removed before index 0 because removing 0 first would shift the styles; the
        /// middle style is set to 100% in between and becomes the only one left.
        /// </summary>
        private void ClearColumnMargin()
        {
            _tableLayoutPanel.ColumnCount = 1;
            if (_tableLayoutPanel.ColumnStyles.Count > 1)
            {
                _tableLayoutPanel.ColumnStyles.RemoveAt(2);
                _tableLayoutPanel.ColumnStyles[1].Width = 100;
                _tableLayoutPanel.ColumnStyles.RemoveAt(0);
            }
        }

        private void ClearRowMargin()
        {
            _tableLayoutPanel.RowCount = 1;
            if (_tableLayoutPanel.RowStyles.Count > 1)
            {
                _tableLayoutPanel.RowStyles.RemoveAt(2);
                _tableLayoutPanel.RowStyles[1].Height = 100;
                _tableLayoutPanel.RowStyles.RemoveAt(0);
            }
        }


        /// <summary>
        /// The PTZ overlay is disposed first, and base disposal is then wrapped in
        /// DispatcherHelper.CheckInvokeOnUI, the helper BasePlayer uses to read DrawHandle on the
        /// UI thread.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (SurveillanceCellMousePtz != null)
            {
                SurveillanceCellMousePtz.Dispose();
            }

            DispatcherHelper.CheckInvokeOnUI(() => base.Dispose(disposing), false);
        }

        #region classes

        /// <summary>
        /// Inner surface whose window handle is handed out as DrawHandle; it sits in the middle
        /// cell of the table.
        /// </summary>
        private class SurveillancePanelDraw : Panel
        {

            public SurveillancePanelDraw()
            {
                BackColor = WinformStyleHelper.CellBackground;
            }

            /// <summary>
            /// An unchanged color returns early, so repeated calls cause no refresh. A transparent
            /// color turns on ControlStyles.Opaque, which stops WinForms from painting the
            /// background, and any other color turns it off; Refresh then repaints at once.
            /// </summary>
            public void SetBackColor(Color color)
            {
                if (BackColor == color)
                {
                    return;
                }

                // Цвет для прозрачности должен быть в формате Color.FromArgb(0,0,0,0), Color.Red - не красный, а непрозрачный
                SetStyle(ControlStyles.Opaque, color == Color.Transparent || color.ToArgb() == 0);

                BackColor = color;

                this.Refresh();
            }

        }

        #endregion

    }
}
