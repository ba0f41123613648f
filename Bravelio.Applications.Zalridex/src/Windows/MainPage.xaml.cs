/*
 * Tracks which tab's content is active and switches tabs on request. ShowPage maps a TabPageType
 * to one of the tab pages and sets CurrentPage. The CurrentPageChanged handler then deactivates
 * the previously tracked TabContentParent and activates the new one, keeping CurrentContent in
 * step.
 */
using Telerik.XamarinForms.Common;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Bravelio.Applications.Zalridex.Code.Enumerations;
using Bravelio.Applications.Zalridex.Controls.TabContents;


namespace Bravelio.Applications.Zalridex.Windows
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class MainPage: TabbedPage
  {
    public MainPage()
      {
      // Hooked up first: the TabbedPage makes its first tab current while the XAML adds it.
      CurrentPageChanged += MainPage_CurrentPageChanged;
      InitializeComponent();
      }


    /// <summary>
    /// Keeps its last value when the new tab is not a ContentPage whose content is a
    /// TabContentParent.
    /// </summary>
    public TabContentParent CurrentContent { get; private set; }


    public void ShowPage(TabPageType page)
      {
      Page thePage;
      switch(page)
        {
        case TabPageType.Details:
          thePage = m_TabPageDeviceDetails;
          break;

        case TabPageType.Alarm:
          thePage = m_TabPageAlarms;
          break;

        case TabPageType.ScheduledAction:
          thePage = m_TabPageScheduledActions;
          break;

        case TabPageType.Texts:
          thePage = m_TabPageTexts;
          break;

        // Any value not matched above opens the device overview tab.
        default:
          thePage = m_TabPageDeviceOverview;
          break;
        }

      // Assigning CurrentPage raises CurrentPageChanged, which does the activation.
      CurrentPage = thePage;
      }


    private void MainPage_CurrentPageChanged(object sender, EventArgs e)
      {
			ContentPage page = CurrentPage as ContentPage;
			if(page != null)
				{
				TabContentParent tab =	page.Content as TabContentParent;
				if(tab != null)
					{
					// When the same content comes back it gets TabPageActivated again without a
					// deactivation first.
					if(CurrentContent != null && CurrentContent != tab)
						CurrentContent.TabPageDeactivated();

					CurrentContent = tab;
					CurrentContent.TabPageActivated();
					}
				}
      }
    }
}
