/*
 * Shows the in-call screen for the call stored under the phone number passed in the intent, and
 * drives that call through a call manage service. HandleCallState runs once in OnCreate and again
 * on every OnCallStateChange. It switches the incoming and extra-option panels, starts the
 * elapsed-time timer when the call becomes Active, and closes the task on Disconnected. Timers and
 * their second counts live in a static dictionary keyed by phone number, so a recreated activity
 * picks up the running count instead of restarting it. A proximity wake lock is held from OnResume
 * to OnPause so the screen goes dark near the ear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Telecom;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using Google.Android.Material.Button;

using LorbeNo.Droid.Services;
using LorbeNo.Droid.Storage;
using LorbeNo.Helpers;
using LorbeNo.Models;
using LorbeNo.Services;

using Xamarin.Essentials;

namespace LorbeNo.Droid
{
    [Activity(Label = "MelvetroPoshuk", Icon = "@mipmap/icon", RoundIcon = "@mipmap/icon_round", Theme = "@style/CallPageTheme")]
    public class CallNativeActivity : Activity
    {
        /// <summary>
        /// Pairs a timer with the seconds counted for one number. The count is kept here rather
        /// than in the timer, so the timer can be swapped while the count carries on.
        /// </summary>
        private class CallPhoneTimer
        {
            public int SecondsPassed { get; set; }
            public Timer CallTimer { get; set; }

            public CallPhoneTimer(Timer callTimer)
            { 
                SecondsPassed = 0;
                CallTimer = callTimer;
            }
        }


        private ICallManageService callManageService;
        /// <summary>
        /// DTMF keys accepted from the tone field; any other typed character sends no tone.
        /// </summary>
        private readonly HashSet<char> keyCodes = new HashSet<char>("0123456789*#");
        /// <summary>
        /// Static, so entries outlive a single activity instance. The key is the phone number, and
        /// an entry exists from the first Active state until Disconnected.
        /// </summary>
        private static readonly Dictionary<string, CallPhoneTimer> timerDictionary = new Dictionary<string, CallPhoneTimer>();
        /// <summary>
        /// Static and keyed by phone number like timerDictionary; SaveCallToLog consumes an entry
        /// and removes it.
        /// </summary>
        private static readonly Dictionary<string, PhoneRecord> phoneRecordsDictionary = new Dictionary<string, PhoneRecord>();
        private EditText toneInput;
        private MaterialButton toneButton;
        private PowerManager.WakeLock proximityWakeLock;
        private TextView callTimeView;
        private string phoneNumber;
        private string[] timeUnitLabels;
        private bool isToneEnabled;
        private bool isRinging;
        private bool isHold;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            // The key must match the extra that MainActivity puts on the intent.
            phoneNumber = Intent.Extras.GetString("PhoneNumber");
            Call call = CallStorage.GetCall(phoneNumber);

            // There is no stored call for this number, so the app falls back to the main screen.
            // callManageService and proximityWakeLock stay null, which OnStart, OnResume, OnPause
            // and OnDestroy all check for.
            if (call == null)
            {
                Intent intent = new Intent(ApplicationContext, typeof(MainActivity)).AddFlags(ActivityFlags.NewTask);
                StartActivity(intent);
                Finish();
            }
            else
            {
                // Lets the call screen appear over the lock screen and wake the display, so an
                // incoming call is visible on a locked phone.
                Window.AddFlags(WindowManagerFlags.DismissKeyguard | WindowManagerFlags.ShowWhenLocked | WindowManagerFlags.TurnScreenOn);

                var powerManager = ApplicationContext.GetSystemService(PowerService) as PowerManager;
                proximityWakeLock = powerManager.NewWakeLock(WakeLockFlags.ProximityScreenOff, "proximityWakeLock");

                // Unit labels passed to DateConversion.TimeSpanToString when TimePassed formats
                // the elapsed time.
                timeUnitLabels = new string[]
                {
                    GetString(Resource.String.hster),
                    GetString(Resource.String.hmin),
                    GetString(Resource.String.hsec),
                    GetString(Resource.String.hshortsec)
                };

                SetContentView(Resource.Layout.active_ringing_call_component);

                callTimeView = FindViewById<TextView>(Resource.Id.passed_time);

                callManageService = new CallManageService(call);
                // The current state is rendered before subscribing, so the screen is right on
                // first show. If the call is already Active and has no timer entry, this call
                // creates the timer.
                HandleCallState(callManageService.CallState);
                callManageService.OnCallStateChange += HandleCallState;

                // An entry here means an earlier instance was already timing this call. Its timer
                // calls that instance's TimePassed and view, so it is replaced by one bound to
                // this instance that first fires after one second. SecondsPassed is kept, so a
                // count of 65 continues as 66 on the next tick.
                if (timerDictionary.ContainsKey(phoneNumber))
                {
                    timerDictionary[phoneNumber].CallTimer.Dispose();
                    timerDictionary[phoneNumber].CallTimer = new Timer(TimePassed, null, 1000, 1000);
                }

                toneButton = FindViewById<MaterialButton>(Resource.Id.tone_button);
                toneButton.Click += ToneButton_Click;

                toneInput = FindViewById<EditText>(Resource.Id.tone_input);
                toneInput.TextChanged += ToneInput_TextChanged;

                FindViewById<TextView>(Resource.Id.phone_number).Text = callManageService.PhoneNumber;
                TextView cityView = FindViewById<TextView>(Resource.Id.city);
                string cityName = CityNumbersDictionary.GetCityName(callManageService.PhoneNumber);
                if (!string.IsNullOrEmpty(cityName))
                {
                    // The city name is used as a string resource name, so the text shown comes
                    // from the app's string resources.
                    int cityResourceId = Resources.GetIdentifier(cityName, "string", PackageName);
                    cityView.Text = GetString(cityResourceId);
                }

                FindViewById<MaterialButton>(Resource.Id.accept_call_button).Click += StartCallButton_Click;
                FindViewById<MaterialButton>(Resource.Id.decline_call_button).Click += FinishCallButton_Click;
                FindViewById<MaterialButton>(Resource.Id.hold_call_button).Click += HoldButton_Click;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (callManageService != null)
            {
                // The caller name is awaited off the UI thread on every OnStart. The view update
                // goes back through RunOnUiThread, where the progress bar is swapped for the name.
                Task.Run(async () =>
                {
                    string callerName = await callManageService.GetCallerName();

                    RunOnUiThread(() =>
                    {
                        var callerNameView = FindViewById<TextView>(Resource.Id.caller_name);
                        callerNameView.Text = callerName;
                        FindViewById<ProgressBar>(Resource.Id.wait_progress_bar).Visibility = ViewStates.Gone;
                        callerNameView.Visibility = ViewStates.Visible;
                    });
                });
            }
        }

        protected override void OnResume()
        {
            // The IsHeld check keeps repeated resumes from acquiring the lock twice.
            if (proximityWakeLock != null && !proximityWakeLock.IsHeld)
                proximityWakeLock.Acquire();
            
            base.OnResume();
        }

        protected override void OnPause()
        {
            // The lock is released whenever the screen leaves the foreground, so the proximity
            // sensor stops darkening the display outside the call screen.
            if (proximityWakeLock != null && proximityWakeLock.IsHeld)
            {
                proximityWakeLock.Release();
            }
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            if (proximityWakeLock != null)
            {
                proximityWakeLock.Dispose();
            }

            base.OnDestroy();
        }

        private void ToneInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only the last character typed is sent, so each keystroke produces one tone.
            // Deletions also fire this event; they put no character in, so they send nothing.
            if (e.Text != null && e.AfterCount > 0)
            {
                char digit = e.Text.Last();
                if (keyCodes.Contains(digit))
                {
                    SendDtmfTone(digit);
                }
            }
        }

        private void ToneButton_Click(object sender, EventArgs e)
        {
            MaterialButton button = sender as MaterialButton;
            // The flag flips on each click. When on, the tone field is shown, focused and given
            // the soft keyboard, and the icon tint marks the button as active.
            isToneEnabled = !isToneEnabled;

            if (isToneEnabled)
            {
                toneInput.Visibility = ViewStates.Visible;
                toneInput.RequestFocus();

                InputMethodManager imm = GetSystemService(InputMethodService) as InputMethodManager;
                imm.ShowSoftInput(toneInput, ShowFlags.Implicit);
                button.SetIconTintResource(Resource.Color.Secondary);
            }
            else
            {
                toneInput.ClearFocus();
                toneInput.Visibility = ViewStates.Invisible;
                button.SetIconTintResource(Resource.Color.ButtonIconUnenabled);
            }
        }

        /// <summary>
        /// Plays the tone for 140 ms and then stops it. Being async void, the caller returns at
        /// once while the delay runs.
        /// </summary>
        private async void SendDtmfTone(char digit)
        {
            callManageService.PlayDtmfTone(digit);
            await Task.Delay(140);
            callManageService.StopDtmfTone();
        }

        private void HoldButton_Click(object sender, EventArgs e)
        {
            MaterialButton button = sender as MaterialButton;
            // Hold state follows this local flag, flipped on each click: the first click holds and
            // the next one unholds.
            isHold = !isHold;
            if (isHold)
            {
                callManageService.Hold();
                button.SetIconTintResource(Resource.Color.Secondary);
            }
            else
            {
                callManageService.Unhold();
                button.SetIconTintResource(Resource.Color.ButtonIconUnenabled);
            }
        }

        private void StartCallButton_Click(object sender, EventArgs e)
        {
            callManageService.Answer();
        }

        private void FinishCallButton_Click(object sender, EventArgs e)
        {
            // isRinging is set by HandleCallState: a call that is still ringing is rejected, and
            // any other call is hung up.
            if (isRinging)
            {
                RejectCall();
                return;
            }
            HangupCall();
        }

        private void HangupCall()
        {
            callManageService.Hangup();
        }

        private void RejectCall()
        {
            callManageService.Reject();
        }

        private void HandleCallState(string newState)
        {
            string stateText = GetString(ResolveStateText(newState));

            FindViewById<TextView>(Resource.Id.call_state).Text = stateText;

            // The answer and decline buttons show only while the state is Ringing.
            isRinging = newState == "Ringing";
            FindViewById<LinearLayout>(Resource.Id.incoming_buttons).Visibility = isRinging
                ? ViewStates.Visible
                : ViewStates.Gone;

            bool isActive = newState == "Active";
            if (isActive)
            {
                // The additional options panel is shown on Active and is never hidden again here,
                // so it stays visible while Holding.
                FindViewById<LinearLayout>(Resource.Id.additional_options).Visibility = ViewStates.Visible;
            }

            // The ContainsKey check starts the timer only once per number, so a later Active
            // state, such as after unholding, keeps the running one. A due time of 0 fires the
            // first tick at once, so the display reads one second immediately.
            if (!timerDictionary.ContainsKey(phoneNumber) && isActive)
            {
                var timer = new Timer(TimePassed, null, 0, 1000);

                timerDictionary.Add(phoneNumber, new CallPhoneTimer(timer));
            }

            // The entry is disposed and removed so a later call to the same number counts from
            // zero. FinishAffinity then closes this activity and those below it in the task.
            if (newState == "Disconnected")
            {
                if (timerDictionary.ContainsKey(phoneNumber))
                {
                    timerDictionary[phoneNumber].CallTimer.Dispose();
                    timerDictionary.Remove(phoneNumber);
                }

                FinishAffinity();
            }
        }

        /// <summary>
        /// Maps a state name to its string resource id; any name not listed yields 0.
        /// </summary>
        private int ResolveStateText(string state)
        {
            switch (state)
            {
                case "Active":
                    return Resource.String.active;
                case "Connecting":
                    return Resource.String.connection;
                case "Dialing":
                    return Resource.String.dialing;
                case "Disconnected":
                    return Resource.String.disconnected;
                case "Disconnecting":
                    return Resource.String.disconnecting;
                case "Holding":
                    return Resource.String.holding;
                case "New":
                    return Resource.String.@new;
                case "PullingCall":
                    return Resource.String.pullingCall;
                case "Ringing":
                    return Resource.String.ringing;
                case "SelectPhoneAccount":
                    return Resource.String.selectPhoneAccount;
            }
            return 0;
        }

        private void TimePassed(object obj)
        {
            // One lookup: the UI thread may remove the entry on disconnect while a tick runs.
            if (timerDictionary.TryGetValue(phoneNumber, out CallPhoneTimer callPhoneTimer))
            {
                // Runs on a thread-pool thread. For example, the third tick turns 2 into 3 and
                // formats TimeSpan.FromSeconds(3); the view is then set through RunOnUiThread,
                // because views may only be touched on the UI thread.
                ++callPhoneTimer.SecondsPassed;

                string passedTime = DateConversion
                    .TimeSpanToString(timeUnitLabels, TimeSpan.FromSeconds(callPhoneTimer.SecondsPassed));
                RunOnUiThread(() => callTimeView.Text = passedTime);
            }
        }

        /// <summary>
        /// Writes the record stored for this number to the call log and removes it, so a second
        /// call does nothing.
        /// </summary>
        private void SaveCallToLog()
        {
            if (phoneRecordsDictionary.ContainsKey(phoneNumber))
            {
                CallLogOperations.AddPhoneRecord(phoneRecordsDictionary[phoneNumber]);
                phoneRecordsDictionary.Remove(phoneNumber);
            }
        }
    }
}
