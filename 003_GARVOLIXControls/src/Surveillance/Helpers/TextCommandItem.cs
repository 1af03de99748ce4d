/*
 * Builds a tool strip item that hosts a panel holding one left-aligned label, 158 by 25 px. Clicks
 * and mouse movement on the label are passed to the item's own handlers. Hovering tints the panel
 * light cyan and leaving restores white.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GARVOLIX.Controls.Surveillance.Helpers
{
	public class TextCommandItem : ToolStripControlHost
	{
		private readonly Label _textName;



		private Panel Panel
		{
			get
			{
				return Control as Panel;
			}
		}

		public string TextName
		{
			get
			{
				return _textName.Text;
			}
			set
			{
				// Skips reassignment when the text is unchanged.
				if (!_textName.Text.Equals(value))
				{
					_textName.Text = value;
				}
			}
		}

		public TextCommandItem()
			: this(string.Empty)
		{
		}

		public TextCommandItem(string text)
			: base(new Panel())
		{
			_textName = new Label { Text = text, TextAlign = ContentAlignment.MiddleLeft, Width = 158, Height = 25 };
			// The label covers the panel, so its mouse events are passed on to the item here.
			_textName.Click += (sender, args) => OnClick(args);
			_textName.MouseMove += (sender, args) => OnMouseMove(args);
			_textName.MouseLeave += (sender, args) => OnMouseLeave(args);

			Panel.Controls.Add(_textName);
		}

		protected override void OnMouseMove(MouseEventArgs mea)
		{
			Panel.BackColor = Color.FromArgb(181, 255, 255);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			Panel.BackColor = Color.White;
		}
	}
}
