/*
 * Covariant pairing of a control and its view model, each with its own type.
 */
namespace GARVOLIX.Controls.TabControl.Tabs.ChildControls
{
	public interface ITabControlBase<out T1, out T2>
	{
		#region Properties

		T1 Control { get; }

		T2 ControlVm { get; }

		#endregion Properties
	}
}
