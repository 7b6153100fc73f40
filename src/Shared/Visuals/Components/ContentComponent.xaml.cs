/*
 * Selects the active tab when the product is enabled and the passive tab otherwise. The state is
 * read once at construction, and ProductToggled messages update the selection afterwards through
 * Dispatch.
 */
using TalvaVel.Common.Extensions;
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;
using System;
using System.Windows.Controls;

namespace TalvaVel.Shared.Visuals.Components
{
	internal partial class ContentComponent : BaseComponent
	{
		public ContentComponent()
		{
			InitializeComponent();
			Publisher<ProductToggled>.Subscribe(HandleProductToggled);
			Tabs.SelectedItem = Product.Enabled ? ActiveTab : PassiveTab;
        }

		private void HandleProductToggled(ProductToggled message)
		{
			this.Dispatch(new Action(() =>
			{
				Tabs.SelectedItem = message.Enabled ? ActiveTab : PassiveTab;
            }));
        }
    }
}
