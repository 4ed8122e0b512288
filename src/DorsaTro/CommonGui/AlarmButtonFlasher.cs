/*
 * Drives the alarm look of one button: SetState escalates through severities, recolouring the
 * button, optionally setting its text and visibility, raising the Alarm event and, for Trip and
 * Shutdown, hooking the button into a blinking cycle. All instances share one static WinForms
 * timer; each flashing instance attaches its own tick handler and detaches it when the state
 * returns to None. SetState(None), called directly or through Dispose, undoes everything and
 * restores the colours captured at construction.
 */
using System.Drawing;
using DorsaTro.PELRETOInfragisticsControls;
using Infragistics.Win;
using System;
using System.Windows.Forms;
using DorsaTro.CommonGui.Properties;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.CommonGui
{
    public class AlarmButtonFlasher : IDisposable
    {
        #region Public types

        /// <summary>
        /// Values are compared with &gt;, so the declared order None &lt; Warning &lt; Trip &lt;
        /// Shutdown defines escalation; reordering the members changes which states override which.
        /// </summary>
        public enum AlarmState
        {
            None = 0,
            Warning,
            Trip,
            Shutdown
        }

        public class AlarmEventArgs : EventArgs
        {
            public readonly AlarmState Alarm;

            public AlarmEventArgs(AlarmState alarm)
            {
                Alarm = alarm;
            }
        }

        #endregion


        #region Private state

        private PELRETOUltraButton button;
        private AlarmState alarmState;
        private bool setTextOnAlarm;
        private bool showButtonOnAlarm;
        /// <summary>
        /// Defaults to true, unlike the other two options, so Trip and Shutdown blink unless a
        /// caller turns this off.
        /// </summary>
        private bool flashOnAlarm = true;
        private Color originalForeColor;
        private Color originalBackColor;
        private bool flash;

        // Should only be used on GUI thread
        private static Timer timer = new Timer();

        public event EventHandler<AlarmEventArgs> Alarm;

        #endregion


        #region Constructors

        /// <summary>
        /// Colours are read once here; SetState(None) later puts back exactly these values, even
        /// after flashing has toggled the back colour.
        /// </summary>
        public AlarmButtonFlasher(PELRETOUltraButton button)
        {
            this.button = button;
            originalForeColor = button.Appearance.ForeColor;
            originalBackColor = button.Appearance.BackColor;
        }

        /// <summary>
        /// Runs once per process, so the single 500 ms timer is started before any instance exists
        /// and keeps ticking; instances only attach or detach handlers.
        /// </summary>
        static AlarmButtonFlasher()
        {
            timer.Interval = 500;
            timer.Start();
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Returning to None detaches this instance's handler from the static timer, which would
        /// otherwise keep referencing it.
        /// </summary>
        public void Dispose()
        {
            SetState(AlarmState.None);
        }

        public bool SetTextOnAlarm
        {
            get { return setTextOnAlarm; }
            set { setTextOnAlarm = value; }
        }

        public bool ShowButtonOnAlarm
        {
            get { return showButtonOnAlarm; }
            set { showButtonOnAlarm = value; }
        }

        public bool FlashOnAlarm
        {
            get { return flashOnAlarm; }
            set { flashOnAlarm = value; }
        }
        
        /// <summary>
        /// Example: Warning then Trip shows the trip text and starts blinking; a later Warning or a
        /// repeated Trip is ignored because it is not greater; only None resets, after which
        /// Warning is accepted again.
        /// </summary>
        public void SetState(AlarmState alarm)
        {
            // The Alarm event is raised first here, carrying None, before the button is restored.
            if (alarm == AlarmState.None)
            {
                alarmState = AlarmState.None;
                SendAlarmEvent();
                SetFlash(false);
                SetColors();
                ShowButton(false);
                SetText(string.Empty);
                return;
            }

            // Once alarm is activated will only react to a higher severity once
            if (alarm > alarmState)
            {
                alarmState = alarm;
                switch (alarmState)
                {
                    case AlarmState.Shutdown:
                        SetColors(Color.Yellow, Color.Black);
                        SetText(Network_CommonGUI_Resources.AlarmState_Shutdown);
                        SendAlarmEvent();
                        SetFlash(true);
                        ShowButton(true);
                        break;
                    case AlarmState.Trip:
                        SetColors(Color.Yellow, Color.Black);
                        SetText(Network_CommonGUI_Resources.AlarmState_ElectricalTrip);
                        SendAlarmEvent();
                        SetFlash(true);
                        ShowButton(true);
                        break;
                    case AlarmState.Warning:
                        SetColors(Color.Yellow, Color.Black);
                        SetText(Network_CommonGUI_Resources.AlarmState_Warning);
                        SendAlarmEvent();
                        SetFlash(false);
                        ShowButton(true);
                        break;
                }
            }
        }

        #endregion


        #region Private methods

        private void SetColors(Color foreground, Color background)
        {
            button.Appearance.ForeColor = foreground;
            button.Appearance.BackColor = background;
        }

        private void SetColors()
        {
            SetColors(originalForeColor, originalBackColor);
        }

        private void SetText(string text)
        {
            if (setTextOnAlarm)
            {
                button.Text = text;
            }
        }

        private void SendAlarmEvent()
        {
            AlarmEventArgs e = new AlarmEventArgs(alarmState);
            EventSource.TriggerSync(Alarm, this, e);
        }
        
        /// <summary>
        /// A second subscription would run the handler twice per tick, toggling the colour back
        /// within the same tick, so it is added only while flash is false.
        /// </summary>
        private void SetFlash(bool enable)
        {
            // With FlashOnAlarm false nothing is hooked, but an attached handler is still
            // unhooked when flashing is disabled.
            if (flashOnAlarm || !enable)
            {
                if (enable && !flash)
                {
                    // Only add timer event once
                    timer.Tick += OnTimerTick;
                    flash = true;
                    return;
                }

                if (!enable)
                {
                    // OK to unhook multiple times
                    timer.Tick -= OnTimerTick;
                    flash = false;
                }
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            if (flash)
            {
                // The alarm colours start the back colour at Black, so the first tick turns it Red
                // and each later tick swaps Red and Black, one full blink per second.
                if (button.Appearance.BackColor == Color.Black)
                {
                    button.Appearance.BackColor = Color.Red;
                }
                else
                {
                    button.Appearance.BackColor = Color.Black;
                }
            }
        }

        /// <summary>
        /// With ShowButtonOnAlarm false the button's visibility is never touched, neither shown on
        /// alarm nor hidden on None.
        /// </summary>
        private void ShowButton(bool enable)
        {
            if (showButtonOnAlarm)
            {
                button.Visible = enable;
            }
        }

        #endregion
    }
}
