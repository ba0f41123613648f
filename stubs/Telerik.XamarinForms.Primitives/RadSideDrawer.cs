// Stand-in for Telerik's RadSideDrawer: holds the main content and the drawer content as children;
// the drawer content is visible only while IsOpen.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
	public class RadSideDrawer : Grid
	{
		private View m_MainContent, m_DrawerContent;
		private bool m_IsOpen;

		public double DrawerLength { get; set; }

		public View MainContent
		{
			get => m_MainContent;
			set { Replace(m_MainContent, value, 0); m_MainContent = value; }
		}

		public View DrawerContent
		{
			get => m_DrawerContent;
			set { Replace(m_DrawerContent, value, Children.Count); m_DrawerContent = value; UpdateDrawer(); }
		}

		public bool IsOpen
		{
			get => m_IsOpen;
			set { m_IsOpen = value; UpdateDrawer(); }
		}

		private void Replace(View old, View value, int index)
		{
			if (old != null)
				Children.Remove(old);
			if (value != null)
				Children.Insert(System.Math.Min(index, Children.Count), value);
		}

		private void UpdateDrawer()
		{
			if (m_DrawerContent != null)
			{
				m_DrawerContent.WidthRequest = DrawerLength;
				m_DrawerContent.HorizontalOptions = LayoutOptions.Start;
				m_DrawerContent.IsVisible = m_IsOpen;
			}
		}
	}
}
