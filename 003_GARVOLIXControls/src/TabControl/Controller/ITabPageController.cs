/*
 * Internal, disposable contract for a tab page's controller; it exposes the page and accepts a
 * configuration refresh, tree parameters, an origin date and a close-all request.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Controls.TabControl.Tabs.TabPage;

namespace GARVOLIX.Controls.TabControl.Controller
{
	/// <summary>
	/// The out modifier lets a controller for a derived page be used where a controller of TabPage
	/// is expected.
	/// </summary>
	interface ITabPageController<out TTabPage> : IDisposable where TTabPage : TabPage
	{
		TTabPage Page { get; }

		void RefreshAsync(Dictionary<string, object> configuration);

		void ApplyTreeParameters(Dictionary<string, object> parameters);

		void SetOriginDate(DateTime date);

		void CloseAll();
	}
}
