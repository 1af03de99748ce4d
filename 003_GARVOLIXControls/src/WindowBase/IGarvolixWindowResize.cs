/*
 * Contract whose Create returns a sequence of WPF shapes for resizing the window.
 */
using System.Collections.Generic;
using System.Windows.Shapes;

namespace GARVOLIX.Controls.WindowBase
{
	public interface IGarvolixWindowResize
	{
		IEnumerable<Shape> Create();
	}
}
