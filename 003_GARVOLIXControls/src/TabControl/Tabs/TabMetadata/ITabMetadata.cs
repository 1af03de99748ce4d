/*
 * Identifies a tab by a Guid and gives its header text.
 */
using System;

namespace GARVOLIX.Controls.TabControl.Tabs.TabMetadata
{
	public interface ITabMetadata
	{
		#region Properties

		Guid Id { get; }

		string Header { get; }

		#endregion Properties
	}
}
