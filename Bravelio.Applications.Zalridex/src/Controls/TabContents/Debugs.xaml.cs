/*
 * Shows Bluetooth traffic in two newest-first debug lists, one for received data and one for sent
 * data. The constructor binds each list view to its own observable collection and subscribes to
 * the connector's receive and debug-send events. While the logging check box is ticked, each event
 * queues an AddEntry call onto the main thread. Each list is capped in size, and the clear button
 * empties both collections.
 */
using Bravelio.Applications.Zalridex.Applications;
using Bravelio.Applications.Zalridex.Code.Bluetooth;
using Bravelio.Applications.Zalridex.Code.Enumerations;
using System;
using System.Collections.ObjectModel;
using Telerik.XamarinForms.Primitives.CheckBox;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Pelranix.Components.Extensions.Extensions;
using Xamarin.Essentials;

namespace Bravelio.Applications.Zalridex.Controls.TabContents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Debugs : TabContentParent
    {
        #region  Private Members

        /// <summary>
        /// Starts false, so nothing is logged until the check box is ticked; events arriving while
        /// it is false are ignored, not buffered.
        /// </summary>
        private bool m_LogTexts                    = false;
        private ObservableCollection<DebugMessage> m_SourceListSend    = null;
        private ObservableCollection<DebugMessage> m_SourceListReceive = null;

        #endregion

        #region  Public Methods
        /// <summary>
        /// The constructor.
        /// </summary>
        public Debugs()
        {
            TabPageType = TabPageType.Communikation;

            InitializeComponent();

            m_SourceListReceive = new ObservableCollection<DebugMessage>();
            m_SourceListSend    = new ObservableCollection<DebugMessage>();

            m_ListReceive.ItemsSource = m_SourceListReceive;
            m_ListSend   .ItemsSource = m_SourceListSend;

            // Both handlers test m_LogTexts first, so these subscriptions add nothing to the lists
            // while logging is off.
            App.Current.ZalridexDeviceManager.BluetoothConnector.DataReceived     += BluetoothConnector_DataReceived;
            App.Current.ZalridexDeviceManager.BluetoothConnector.DataSendDebugOnly += BluetoothConnector_DataSendDebugOnly;
        }
        private void BluetoothConnector_DataSendDebugOnly(object sender, BluetoothConnector.DataSendDebugOnlyEventArgs e)
        {
            if (m_LogTexts == true)
            {
                // The collections are bound to ListViews, so they are changed on the main thread
                // rather than on the thread that raised the event.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    AddEntry(m_SourceListSend, m_ListSend, e.Data);
                });
            }
        }
        private void BluetoothConnector_DataReceived(object sender, BluetoothConnector.DataReceivedEventArgs e)
        {
            if (m_LogTexts == true)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    AddEntry(m_SourceListReceive, m_ListReceive, e.Data);
                });
            }
        }
        /// <summary>
        /// This method is called, when the current tab page will be
        /// activated.
        /// </summary>
        public override void TabPageActivated()
        {
            base.TabPageActivated();
        }
        private void CheckBoxReceiveData_IsCheckedChanged(object sender, IsCheckedChangedEventArgs e)
        {
            // Unticking only stops new entries; existing ones stay until the clear button is
            // pressed.
            m_LogTexts = e.NewValue.ToBool();
        }
        private void AddEntry(ObservableCollection<DebugMessage> list, ListView listView, string text)
        {
            text = text.Trim();

            var debugMessage = new DebugMessage
            {
                Message   = text,
                TimeStamp = DateTime.Now
            };

            var maximumEntries = 100;

            // Trimming runs before the insert, so it leaves room for the new entry: the list holds
            // at most maximumEntries.
            while (list.Count >= maximumEntries)
            {
                // New entries go in at index 0, so the last item is the oldest; with 100 entries,
                // one removal leaves 99, and the insert brings the count back to 100.
                list.RemoveAt(list.Count - 1);
            }

            list.Insert(0, debugMessage);

            // Selecting the new item highlights the latest message at the top of the list.
            listView.SelectedItem = debugMessage;
        }

        private void ButtonClearList_Clicked(object sender, EventArgs e)
        {
            // Clears both lists whether or not logging is on.
            m_SourceListReceive.Clear();
            m_SourceListSend.Clear();
        }

        #endregion

    }
}
