/*
 * Holds the home, legal and about tabs, and selects the home tab through Dispatch whenever a
 * ProductOpened message is published.
 */
using TalvaVel.Common.Extensions;
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;
using System;

namespace TalvaVel.Shared.Visuals.Components
{
	internal partial class MainComponent : BaseComponent
	{
		public MainComponent()
		{
			InitializeComponent();
			Publisher<ProductOpened>.Subscribe(HandleProductOpened);
		}

		private void HandleProductOpened(ProductOpened message)
		{
			this.Dispatch(new Action(() =>
			{
				HomeTab.IsSelected = true;
			}));
		}
	}
}
