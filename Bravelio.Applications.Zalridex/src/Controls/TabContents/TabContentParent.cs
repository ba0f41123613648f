/*
 * Base view for tab contents: subclasses set their page type, and callers use the activation and
 * deactivation methods to switch an active flag. Activation also sends an analytics event that
 * names the page.
 */
using Bravelio.Applications.Zalridex.Code.Enumerations;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;

namespace Bravelio.Applications.Zalridex.Controls.TabContents
{
    public class TabContentParent : ContentView
    {
        public          TabPageType TabPageType { get; protected set; }
        /// <summary>
        /// Starts false, and only the two activation methods below change it.
        /// </summary>
        public          bool IsContentPageActive { get; private set; }


        public TabContentParent()
        {
            this.InitializeThings();
        }


        private void InitializeThings()
        {
        }


        /// <summary>
        /// Overrides that skip the base call leave the flag unchanged and send no event.
        /// </summary>
        public virtual void TabPageActivated()
        {
            this.IsContentPageActive = true;


            Analytics.TrackEvent( "TabPageActivated",
                                  new Dictionary<string, string>
                                  {
                                      { "Page", this.TabPageType.ToString() }
                                  } );
        }


        public virtual void TabPageDeactivated()
        {
            this.IsContentPageActive = false;
        }
    }
}
