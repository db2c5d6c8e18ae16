/*
 * Wraps one Android telecom Call for the shared code. Commands such as answer, hold or DTMF go
 * straight to the Call. State changes come back through a callback registered in the constructor,
 * which raises OnCallStateChange with the state's name. Listeners only hear changes that happen
 * after they subscribe, so they should read CallState for the current one.
 */
using System;
using System.Threading.Tasks;
using Android.Telecom;
using LorbeNo.Droid.Detection;
using LorbeNo.Services;

namespace LorbeNo.Droid.Services
{
    /// <summary>Controls one call the telecom service handed the app.</summary>
    public class CallManageService : ICallManageService
    {
        private readonly Call call;

        public event Action<string> OnCallStateChange;

        public CallManageService(Call call)
        {
            this.call = call;
            call.RegisterCallback(new StateCallback(this));
        }

        /// <summary>
        /// The handle's scheme-specific part is the number without the "tel:" scheme; the result is
        /// null when the details carry no handle.
        /// </summary>
        public string PhoneNumber => call.GetDetails().Handle?.SchemeSpecificPart;

        /// <summary>The state by its name: "Ringing", "Active", "Holding", "Disconnected", ...</summary>
        public string CallState => call.State.ToString();

        public void Answer() => call.Answer(VideoProfileState.AudioOnly);

        public void Hangup() => call.Disconnect();

        /// <summary>
        /// Rejects without sending a text message to the caller.
        /// </summary>
        public void Reject() => call.Reject(false, null);

        public void Hold() => call.Hold();

        public void Unhold() => call.Unhold();

        public void PlayDtmfTone(char digit) => call.PlayDtmfTone(digit);

        public void StopDtmfTone() => call.StopDtmfTone();

        public async Task<string> GetCallerName()
        {
            // A new detector is made for each lookup and is disposed only after the awaited lookup
            // has finished, because the await sits inside the using block.
            using (var detector = new CallerNameDetector())
            {
                return await detector.GetCaller(PhoneNumber);
            }
        }

        private class StateCallback : Call.Callback
        {
            private readonly CallManageService service;

            public StateCallback(CallManageService service)
            {
                this.service = service;
            }

            public override void OnStateChanged(Call call, CallState state)
            {
                // Passes the enum name, the same form CallState returns, so listeners can compare
                // the two strings.
                service.OnCallStateChange?.Invoke(state.ToString());
            }
        }
    }
}
