/*
 * Lists the device manager's devices, showing a no-content grid instead when the device collection
 * is empty. The list's item source is detached when the tab deactivates or a device is picked, and
 * reattached on activation, which also sets UpdateAllDevices. Collection changes are queued onto
 * the main thread before visibility is recomputed.
 */
namespace Bravelio.Applications.Zalridex.Controls.TabContents
{
  using Bravelio.Applications.Zalridex.Applications;
  using Bravelio.Applications.Zalridex.Code.Enumerations;
  using Bravelio.Applications.Zalridex.Data.Models;
  using System.Collections.Specialized;
  using Xamarin.Forms;
  using Xamarin.Forms.Xaml;

  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class DeviceOverview : TabContentParent
  {
    public DeviceOverview()
    {
      TabPageType = TabPageType.Overview;

      InitializeComponent();

      m_DeviceList.ItemsSource = App.Current.ZalridexDeviceManager;
      m_DeviceList.ItemSelected += DeviceList_ItemSelected;

      App.Current.ZalridexDeviceManager.Devices.CollectionChanged += Devices_CollectionChanged;

      // Initial call so visibility matches the collection before any change event arrives.
      UpdateUi();
    }

    private void UpdateUi()
    {
      var notEmpty = App.Current.ZalridexDeviceManager.Devices.Count > 0;

      m_DeviceList.IsVisible = notEmpty;
      m_GridNoContent.IsVisible = !notEmpty;
    }

    public override void TabPageDeactivated()
    {
      base.TabPageDeactivated();

      m_DeviceList.SelectedItem = null;
      m_DeviceList.ItemsSource = null;
    }

    public override void TabPageActivated()
    {
      base.TabPageActivated();

      App.Current.ZalridexDeviceManager.UpdateAllDevices = true;

      m_DeviceList.ItemsSource = App.Current.ZalridexDeviceManager;
    }

    private void DeviceList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
      // The type pattern skips the null selection that results when SelectedItem is cleared on
      // deactivation.
      if (m_DeviceList.SelectedItem is ZalridexDevice device)
      {
        m_DeviceList.ItemsSource = null;
        App.Current.ShowDeviceDetails(device);
      }
    }

    private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // CollectionChanged may be raised off the UI thread, so the visibility toggle is queued to
      // the main thread.
      Device.BeginInvokeOnMainThread(() =>
      {
        UpdateUi();
      });
    }
  }
}
