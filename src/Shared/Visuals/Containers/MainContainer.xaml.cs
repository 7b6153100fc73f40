/*
 * An empty ContentControl subclass that adds no behaviour and only provides a distinct type.
 */
using System.Windows.Controls;

namespace TalvaVel.Shared.Visuals.Containers
{
	internal class MainContainer : ContentControl
	{
		public MainContainer()
		{
		}
	}
}
