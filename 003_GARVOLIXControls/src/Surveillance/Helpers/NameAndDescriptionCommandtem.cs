/*
 * Builds a menu-style tool strip item that hosts a panel with two labels side by side: a
 * left-aligned name (158 px wide) and a right-aligned description (58 px wide, starting at x =
 * 158). Clicks and mouse movement on either label are passed to the item's own handlers, so
 * clicking either text acts as clicking the item. Hovering tints the panel light cyan and leaving
 * restores white.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GARVOLIX.Controls.Surveillance.Helpers
{
	public class NameAndDescriptionCommandtem : ToolStripControlHost
	{
		private readonly Label _textName;
		private readonly Label _textDescription;



		private Panel Panel
		{
			get
			{
				// Always a Panel, because the constructor passes a new Panel to the base host.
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
				// Assigns only when the text actually differs, which avoids repeated text changes
				// and repaints on the label.
				if (!_textName.Text.Equals(value))
				{
					_textName.Text = value;
				}
			}
		}

		public string TextDescription
		{
			get
			{
				return _textDescription.Text;
			}
			set
			{
				if (!_textDescription.Text.Equals(value))
				{
					_textDescription.Text = value;
				}
			}
		}

		public NameAndDescriptionCommandtem()
			: this(string.Empty, string.Empty)
		{
		}

		public NameAndDescriptionCommandtem(string text, string description)
			: base(new Panel())
		{
			_textName = new Label { Text = text, TextAlign = ContentAlignment.MiddleLeft, Width = 158, Height = 25 };
			_textDescription = new Label { Text = description, TextAlign = ContentAlignment.MiddleRight, Width = 58, Height = 25, Location = new Point(158, 0) };
			// The labels cover the panel, so mouse input lands on them rather than on the hosted
			// control; these handlers pass it on to the item.
			_textName.Click += (sender, args) => OnClick(args);
			_textDescription.Click += (sender, args) => OnClick(args);
			_textName.MouseMove += (sender, args) => OnMouseMove(args);
			_textDescription.MouseMove += (sender, args) => OnMouseMove(args);
			_textName.MouseLeave += (sender, args) => OnMouseLeave(args);
			_textDescription.MouseLeave += (sender, args) => OnMouseLeave(args);

			Panel.Controls.Add(_textName);
			Panel.Controls.Add(_textDescription);
		}

		protected override void OnMouseMove(MouseEventArgs mea)
		{
			// The highlight is applied to the panel; each label is drawn over it.
			Panel.BackColor = Color.FromArgb(181, 255, 255);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			Panel.BackColor = Color.White;
		}
	}
}
