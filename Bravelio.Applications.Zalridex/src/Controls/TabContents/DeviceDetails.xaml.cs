/*
 * Shows the live state of the one device selected for details: its on/off state, its heating and
 * beef temperatures with their targets, a beef-temperature alarm and a lost-connection warning.
 * When the tab is activated, the page detaches from any earlier device, subscribes to
 * PropertyChanged on the selected device, points the device manager at that device and binds the
 * device as BindingContext. Property changes are then posted to the main thread and routed to the
 * grey-out update, the alarm check or the contact watchdog. The alarm icon moves between Inactive,
 * Active (armed with a timestamp) and Flashing, and a 250 ms timer alternates the icon while sound
 * plays. Leaving the tab stops the timer and the sound and makes any pending contact check do
 * nothing.
 */
using Bravelio.Applications.Zalridex.Applications;
using Bravelio.Applications.Zalridex.Code;
using Bravelio.Applications.Zalridex.Code.Enumerations;
using Bravelio.Applications.Zalridex.Code.MarkupExtensions;
using Bravelio.Applications.Zalridex.Data.Models;
using Microsoft.AppCenter.Analytics;
using Pelranix.Components.Extensions;
using Pelranix.Components.Extensions.Helpers;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bravelio.Applications.Zalridex.Controls.TabContents
{
	/// <summary>
	/// Das aktuelle Device, dessen Temperatur, Temp Min, Temp Max wird angezeigt
	/// Shows the temperatures, alarm and power state of a single device.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeviceDetails : TabContentParent
    {
        #region private Variables
        /// <summary>
        /// Token for the most recent contact check: a pending check acts only if this still equals
        /// the value it was started with, so a newer contact or leaving the tab cancels it.
        /// </summary>
        private DateTime m_CurrentLastContact;
        private ImageSource m_ImgSourceAlarmInactive;
        private ImageSource m_ImgSourceAlarmActive ;
        private ImageSource m_ImgSourceAlarmFlashing;
        private ImageSource m_ImgSourceSwitchedGreen;
        private ImageSource m_ImgSourceSwitchedGrey;
        /// <summary>
        /// Kept so the PropertyChanged handler can be detached before another device is bound.
        /// </summary>
        private ZalridexDevice m_CurrentDevice = null;
        /// <summary>
        /// Selects which of the three alarm images UpdateAlarmButtonUi shows.
        /// </summary>
        private AlarmIconMode m_AlarmIconMode;
        /// <summary>
        /// Flipped on each flashing tick while sound plays; false shows the red image and true the
        /// white one.
        /// </summary>
        private bool m_AlarmFlashingAlternation;
        /// <summary>
        /// Started by StartFlashing and by the lost-connection path. It is stopped when the sound
        /// has ended, on reconnection and by StopAndMuteAlarm.
        /// </summary>
        private Timer m_FlashingTimer;
        /// <summary>
        /// Time the alarm was armed, or null when it is not armed. CheckAlarm triggers only when
        /// this is set, and ActivateAlarm arms only when it is null, so repeated activations keep
        /// the first timestamp.
        /// </summary>
        private DateTime? m_AlarmActive = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceDetails()
        {
            TabPageType = TabPageType.Details;
            InitializeComponent();

            m_AlarmIconMode = AlarmIconMode.Inactive;

            m_ImgSourceAlarmInactive = ImageResourceExtension.GetImageFromResource("Bravelio.Applications.Zalridex.Resources.Images.alarm-icon4-grey.png");
            m_ImgSourceAlarmActive   = ImageResourceExtension.GetImageFromResource("Bravelio.Applications.Zalridex.Resources.Images.alarm-icon4-white.png");
            m_ImgSourceAlarmFlashing = ImageResourceExtension.GetImageFromResource("Bravelio.Applications.Zalridex.Resources.Images.alarm-icon4-red.png");
            m_ImgSourceSwitchedGreen = ImageResourceExtension.GetImageFromResource("Bravelio.Applications.Zalridex.Resources.Images.ButtonOnOff-green.png");
            m_ImgSourceSwitchedGrey  = ImageResourceExtension.GetImageFromResource("Bravelio.Applications.Zalridex.Resources.Images.ButtonOnOff.png");

            m_FlashingTimer = new Timer();
            m_FlashingTimer.Interval = TimeSpan.FromMilliseconds(250);
            m_FlashingTimer.Tick += FlashingTimer_Tick;

            // A tap on the no-connection panel only silences the sound; the panel stays until
            // contact resumes.
            var gestureRecognizer = new TapGestureRecognizer();
            gestureRecognizer.Tapped += TapNoConnectionRecognizer_Tapped;
            m_PanelNoConnection.GestureRecognizers.Add(gestureRecognizer);

            // Start disarmed with the grey icon.
            DeactivateAlarm();
        }
        #endregion

        #region Methoden
        /// <summary>
        /// Wird aufgerufen, wenn auf dieser Seite gewechselt wird.
        /// </summary>
        public override void TabPageActivated()
        {
            base.TabPageActivated();

            // Detach first, so a device that is no longer shown cannot keep driving this page
            // through its events.
            if (m_CurrentDevice != null)
            {
                // Eventhandler abmelden
                m_CurrentDevice.PropertyChanged -= CurrentDevice_PropertyChanged;
                m_CurrentDevice = null;

                BindingContext = null;
            }

            if (App.Current.CurrentDetailsDevice != null)
            {
                m_PanelNoConnection.IsVisible = false;
                m_GridNoContent.IsVisible = false;
                m_GridDetailsContent.IsVisible = true;

                App.Current.ZalridexDeviceManager.UpdateAllDevices = false;

                m_CurrentDevice = App.Current.CurrentDetailsDevice;

                // Eventhandler anmelden
                m_CurrentDevice.PropertyChanged += CurrentDevice_PropertyChanged;

                // Aktuellen BeefNominal-Wert aus den Settings holen.
                SettingsManager.Default.GetBeefNominal(m_CurrentDevice);

                // Alarm zurücksetzen
                if (m_CurrentDevice.BeefSensorExists && m_CurrentDevice.TemperatureBeefNominal > m_CurrentDevice.TemperatureBeef)
                {
                    // Arms only while a beef sensor exists and the reading is below the target.
                    // For example, with a target of 60 a reading of 45 arms the alarm, and a
                    // reading of 62 disarms it.
                    ActivateAlarm();
                }
                else
                {
                    DeactivateAlarm();
                }
                
                // BindingContext setzen
                BindingContext = m_CurrentDevice;

                // Nur dieses Device aktualiseren.
                App.Current.ZalridexDeviceManager.DeviceToBeUpdated = App.Current.CurrentDetailsDevice;
                // Apply the current on/off and sensor state now, because PropertyChanged only
                // reports later changes.
                UpdateUi_BySwitchedOnOrSensorExistsChanged();
           
                // Log für die Statistik
                Analytics.TrackEvent("Zalridex Device", new System.Collections.Generic.Dictionary<string, string> { { "Serial", App.Current.CurrentDetailsDevice.SerialNumber } });


                // Starts the 8-second watchdog from now, so a device that never reports still
                // brings up the no-connection panel.
                StartLastContactCheck(DateTime.Now);
            }
            else
            {
                // No device is selected, so the placeholder is shown; the no-connection panel is
                // left as it is.
                m_GridNoContent.IsVisible = true;
                m_GridDetailsContent.IsVisible = false;
            }
        }

        /// <summary>
        /// Wird aufgerufen, wenn die Seite verlassen wird.
        /// </summary>
        public override void TabPageDeactivated()
        {
            base.TabPageDeactivated();

            // Replacing the token makes any pending contact check find a different value and do
            // nothing.
            m_CurrentLastContact = DateTime.Now;

            // m_AlarmActive is not cleared here; the next activation re-evaluates it against the
            // beef reading.
            StopAndMuteAlarm();
        }

        /// <summary>
        /// SizeAllocated
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            /// Background jeweils im Kreis darstellen.
            double background = Math.Min(m_BtnTempDown.Width, m_BtnTempDown.Height);

            // The side length is the smaller of the down button's width and height, and half of it
            // as corner radius makes a circle. For example, a 48×40 button gives a 40×40
            // background with radius 20.
            m_BackgroundNominalTemp.WidthRequest = background;
            m_BackgroundNominalTemp.HeightRequest = background;
            m_BackgroundNominalTemp.CornerRadius = background / 2;

            m_BackgroundBeefNominalTemp.WidthRequest = background;
            m_BackgroundBeefNominalTemp.HeightRequest = background;
            m_BackgroundBeefNominalTemp.CornerRadius = background / 2;
        }

        // Ausgraue-Effekt
        private void UpdateUi_BySwitchedOnOrSensorExistsChanged()
        {
            if (m_CurrentDevice != null)
            {
                var beefSensorExists = m_CurrentDevice.BeefSensorExists;

                // When the device is off, the heating controls are dimmed to 0.2 and disabled; the
                // beef controls also need a beef sensor to be enabled.
                m_BtnOnOff.Source = m_CurrentDevice.SwitchedOn ? m_ImgSourceSwitchedGreen : m_ImgSourceSwitchedGrey;
                m_GridCaptionTemperatureCurrent.Opacity = m_CurrentDevice.SwitchedOn ? 1 : 0.2;

                m_GridNominalButtons.Opacity = m_CurrentDevice.SwitchedOn ? 1 : 0.2;
                m_BtnTempUp.IsEnabled = m_CurrentDevice.SwitchedOn;
                m_BtnTempDown.IsEnabled = m_CurrentDevice.SwitchedOn;

                m_GridCaptionTemperatureBeef.Opacity = m_CurrentDevice.SwitchedOn && beefSensorExists ? 1 : 0.2;

                m_GridBeefNominalButtons.Opacity = m_CurrentDevice.SwitchedOn && beefSensorExists ? 1 : 0.2;
                m_BtnTempBeefNominalUp.IsEnabled = m_CurrentDevice.SwitchedOn && beefSensorExists;
                m_BtnTempBeefNominalDown.IsEnabled = m_CurrentDevice.SwitchedOn && beefSensorExists;

                // The hint is hidden when a sensor exists; otherwise it has opacity 0.9 with the
                // device on and 0.4 with it off.
                m_LblNoBeefSensorExistsHint.Opacity = beefSensorExists ? 0 : m_CurrentDevice.SwitchedOn ? 0.9 : 0.4;
                // Size 0 hides both beef gauge indicators when there is no sensor.
                m_GaugeIndicatorTemperatureBeef.Size = beefSensorExists ? 25 : 0;
                m_GaugeIndicatorTemperatureBeefNominal.Size = beefSensorExists ? 25 : 0;

                m_LblDeviceSwitchedOff.Opacity = m_CurrentDevice.SwitchedOn ? 0 : 1;
            }
        }

        /// <summary>
        /// Prüfen ob Alarm ausgelöst werden sollte.
        /// </summary>
        private void CheckAlarm()
        {
            if (m_CurrentDevice != null)
            {
                // Only an armed alarm on a device with a beef sensor can trigger.
                if (m_CurrentDevice.BeefSensorExists && m_AlarmActive != null)
                {
                    // auf mindestens eine 4 Sekunden warten, nachdem der Alarm aktiviert wurde bis der Temperaturwert ankommt.
                    if (m_AlarmActive.Value.AddSeconds(4) < DateTime.Now && m_CurrentDevice.TemperatureBeef >= m_CurrentDevice.TemperatureBeefNominal)
                    {
                        // Example: if the alarm was armed at t, a reading at or above the target
                        // that arrives at t+3 s is ignored, and one at t+5 s sounds the alarm.
                        Soundplayer.Default.PlayTemperatureAlarm(90);

                        // Disarming clears the arm time, so later beef readings do not replay the
                        // sound. The icon then flashes for as long as the sound plays.
                        DeactivateAlarm();
                        StartFlashing();
                    }
                }
            }
        }

        /// <summary>
        /// Flashing starten.
        /// </summary>
        private void StartFlashing()
        {
            // Begins on the red image; the first tick switches to white if the sound is still
            // playing.
            m_AlarmFlashingAlternation = false;
            m_AlarmIconMode = AlarmIconMode.Flashing;
            UpdateAlarmButtonUi();

            m_FlashingTimer.Start();
        }

        /// <summary>
        /// Alarm-Icon entsprechend m_AlarmIconMode anzeigen; beim Blinken wechseln sich rot und weiß ab.
        /// </summary>
        private void UpdateAlarmButtonUi()
        {
            switch (m_AlarmIconMode)
            {
                case AlarmIconMode.Active:
                    m_BtnAlarm.Source = m_ImgSourceAlarmActive;
                    break;

                case AlarmIconMode.Flashing:
                    m_BtnAlarm.Source = m_AlarmFlashingAlternation ? m_ImgSourceAlarmActive : m_ImgSourceAlarmFlashing;
                    break;

                // Inactive and any other mode show the grey image.
                default:
                    m_BtnAlarm.Source = m_ImgSourceAlarmInactive;
                    break;
            }
        }

        /// <summary>
        /// Alarm deaktivieren.
        /// </summary>
        private void DeactivateAlarm()
        {
            // Resets only the arm state and the icon, and leaves the flashing timer and the sound
            // as they are. A timer that is still running keeps the icon grey, because the mode is
            // no longer Flashing.
            m_AlarmActive = null;
            m_AlarmIconMode = AlarmIconMode.Inactive;
            UpdateAlarmButtonUi();
        }

        /// <summary>
        /// Alarm aktivieren.
        /// </summary>
        private void ActivateAlarm()
        {
            // Stores the current beef target on every call, even when nothing gets armed, so each
            // change made with the beef buttons is saved as well.
            SettingsManager.Default.SetBeefNominal(m_CurrentDevice);

            if (IsContentPageActive)
            {
                // Arms only once and only while the beef is below its target; a second call keeps
                // the original timestamp.
                if (m_AlarmActive == null && m_CurrentDevice.TemperatureBeef < m_CurrentDevice.TemperatureBeefNominal)
                {
                    m_AlarmActive = DateTime.Now;
                    m_AlarmIconMode = AlarmIconMode.Active;
                    UpdateAlarmButtonUi();
                }
            }
        }

        /// <summary>
        /// Prüfen, ob der Kontakt zum Zalridex abbricht.
        /// </summary>
        /// <param name="lastContact"></param>
        private async Task StartLastContactCheck(DateTime lastContact)
        {
            // Neuen Contact speichern
            m_CurrentLastContact = lastContact;

            // A new contact while the panel is showing means the link is back, so the alarm state
            // is reset.
            if (m_PanelNoConnection.IsVisible == true)
            {
                ConnectionReestablished();
            }

            // Overlapping checks are not cancelled; only the one whose lastContact is still
            // current acts. With contacts at 0 s and 3 s, the first check wakes at 8 s and finds a
            // newer token, and the second one fires at 11 s unless another contact has arrived.
            await Task.Delay(8000);

            if (IsContentPageActive && m_CurrentLastContact == lastContact)
            {
                m_PanelNoConnection.IsVisible = true;

                Soundplayer.Default.PlayLeaveReceptionAreaAlarm(18);
                // The icon does not change until the first timer tick, because UpdateAlarmButtonUi
                // is not called here.
                m_AlarmIconMode = AlarmIconMode.Flashing;
                m_FlashingTimer.Start();
            }
        }

        /// <summary>
        /// Wird aufgerufen, wenn die Verbindung wiederhergestellt ist.
        /// </summary>
        private void ConnectionReestablished()
        {
            // Ends the flashing and the sound left over from the lost-connection alarm.
            m_FlashingTimer.Stop();

            m_PanelNoConnection.IsVisible = false;
            Soundplayer.Default.Stop();

            // Alarm zurücksetzen
            DeactivateAlarm();
            // DeactivateAlarm has just cleared m_AlarmActive, so this re-arms with a fresh
            // timestamp and a new 4-second grace period. It re-arms only if the beef is still
            // below its target.
            ActivateAlarm();
        }

        /// <summary>
        /// Alarmsound stoppen.
        /// </summary>
        private void StopAndMuteAlarm()
        {
            m_FlashingTimer.Stop();
            Soundplayer.Default.Stop();
            // Only the icon is reset; m_AlarmActive is kept, so an armed alarm can still trigger
            // in CheckAlarm.
            m_AlarmIconMode = AlarmIconMode.Inactive;
            UpdateAlarmButtonUi();
        }

        #endregion

        #region Events
        /// <summary>
        /// BtnTempUp wurde geclickt
        /// </summary>
        private void BtnTempUp_Clicked(object sender, LongPressImageButton.Clicked2EventArgs e)
        {
            // A step of 1 scaled by e.Factor; with no selected device the null-conditional call
            // does nothing.
            App.Current.CurrentDetailsDevice?.ChangeNominalHeatingTemperatur(1 * e.Factor);
        }

        /// <summary>
        /// BtnTempDown wurde geclickt
        /// </summary>
        private void BtnTempDown_Clicked(object sender, LongPressImageButton.Clicked2EventArgs e)
        {
            App.Current.CurrentDetailsDevice?.ChangeNominalHeatingTemperatur(-1 * e.Factor);
        }

        /// <summary>
        /// BtnTempBeefNominalUp wurde geclickt
        /// </summary>
        private void BtnTempBeefNominalUp_Clicked(object sender, LongPressImageButton.Clicked2EventArgs e)
        {
            App.Current.CurrentDetailsDevice?.ChangeNominalBeefTemperatur(1 * e.Factor);

            // Saves the new target and arms the alarm if the beef is now below it, so raising the
            // target above the reading re-arms a disarmed alarm.
            ActivateAlarm();
        }

        /// <summary>
        /// BtnTempBeefNominalDown wurde geclickt
        /// </summary>
        private void BtnTempBeefNominalDown_Clicked(object sender, LongPressImageButton.Clicked2EventArgs e)
        {
            App.Current.CurrentDetailsDevice?.ChangeNominalBeefTemperatur(-1 * e.Factor);

            // Lowering the target to or below the current reading does not arm. An alarm that is
            // already armed keeps its timestamp and triggers on the next beef reading at or above
            // the new target.
            ActivateAlarm();
        }

        /// <summary>
        /// BtnOnOff wurde geclickt
        /// </summary>
        private void BtnOnOff_Clicked(object sender, EventArgs e)
        {
            // The page is not refreshed here; that happens in CurrentDevice_PropertyChanged when a
            // SwitchedOn change arrives.
            App.Current.CurrentDetailsDevice?.ToggleSwitchOnOff();
        }

        /// <summary>
        /// The work is posted to the main thread because it touches UI elements. Property names are
        /// matched as literal strings, and any other property is ignored.
        /// </summary>
        private void CurrentDevice_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (m_CurrentDevice != null)
            {
                /// Funktionen ausführen, die mit Ui-Elementen arbeiten, daher im MainThread ausführen lassen
                Device.BeginInvokeOnMainThread(() =>
                {
                    switch (e.PropertyName)
                    {
                        case "SwitchedOn":
                        case "BeefSensorExists":
                            {
                                UpdateUi_BySwitchedOnOrSensorExistsChanged();
                            }
                            break;

                        case "TemperatureBeef":
                            {
                                CheckAlarm();
                            }
                            break;

                        case "LastContact":
                            {
                                // The timestamp reported by the device becomes the new token that
                                // the pending check compares against.
                                StartLastContactCheck(m_CurrentDevice.LastContact);
                           }
                            break;

                        default:
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Tapping a flashing icon silences it; otherwise the tap toggles arming.
        /// </summary>
        private void ButtonAlarm_Clicked(object sender, EventArgs e)
        {
            if (m_AlarmIconMode == AlarmIconMode.Flashing)
            {
                StopAndMuteAlarm();
            }
            else
            {
                if (m_AlarmActive != null)
                {
                    DeactivateAlarm();
                }
                else
                {
                    ActivateAlarm();
                }
            }
        }

        private void FlashingTimer_Tick(object sender, EventArgs e)
        {
            /// Solange noch gesoundet wird, Symbol weiterblinken lassen
            if (Soundplayer.Default.IsPlaying)
            {
                // While sound plays, the image changes every 250 ms, giving one red-and-white
                // cycle every 500 ms. Once the sound ends, the timer stops itself and the icon
                // turns grey.
                m_AlarmFlashingAlternation = !m_AlarmFlashingAlternation;
            }
            else
            {
                m_AlarmIconMode = AlarmIconMode.Inactive;
                m_FlashingTimer.Stop();
            }

            UpdateAlarmButtonUi();
        }

        /// <summary>
        /// Alarm augeschaltet lassen
        /// </summary>
        private void TapNoConnectionRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // Once the sound stops, the next flashing tick finds nothing playing, stops the timer
            // and turns the icon grey; the panel stays visible.
            Soundplayer.Default.Stop();
        }

        #endregion
    }
}
