// Stand-in for the Android platform's telecom (Android.Telecom, Service): the system hands each call to
// the app's InCallService; a call moves between states as the network would and tells its callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android
{
    public static partial class DeviceState
    {
        /// <summary>Calls the app placed through TelecomManager.PlaceCall, by their tel: address.</summary>
        public static readonly List<string> PlacedCalls = new List<string>();

        static partial void ResetTelecom()
        {
            PlacedCalls.Clear();
            Telecom.InCallService.Calls.Clear();
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Permission { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Value { get; set; }
    }

    public class Service : Context { }
}

namespace Android.Telecom
{
    public enum CallState { New = 0, Dialing = 1, Ringing = 2, Holding = 3, Active = 4, Disconnected = 7, SelectPhoneAccount = 8, Connecting = 9, Disconnecting = 10, PullingCall = 11 }

    public enum VideoProfileState { AudioOnly = 0 }

    public class Call
    {
        private readonly List<Callback> callbacks = new List<Callback>();
        private readonly Details details;

        public Call(string phoneNumber, CallState state)
        {
            details = new Details(Android.Net.Uri.FromParts("tel", phoneNumber, null));
            State = state;
        }

        public CallState State { get; private set; }
        /// <summary>The DTMF tones played, in order; a stop is written as '-'.</summary>
        public List<char> DtmfTones { get; } = new List<char>();
        public bool Rejected { get; private set; }

        public Details GetDetails() => details;

        public void RegisterCallback(Callback callback) => callbacks.Add(callback);

        /// <summary>
        /// State changes here are immediate and synchronous; on Android they arrive later from the
        /// telecom system.
        /// </summary>
        public void Answer(VideoProfileState videoState)
        {
            if (State == CallState.Ringing) SetState(CallState.Active);
        }

        public void Reject(bool rejectWithMessage, string textMessage)
        {
            if (State != CallState.Ringing) return;
            Rejected = true;
            SetState(CallState.Disconnected);
        }

        /// <summary>
        /// A disconnect jumps straight to Disconnected, with no Disconnecting step as on Android.
        /// </summary>
        public void Disconnect()
        {
            if (State != CallState.Disconnected) SetState(CallState.Disconnected);
        }

        public void Hold()
        {
            if (State == CallState.Active) SetState(CallState.Holding);
        }

        public void Unhold()
        {
            if (State == CallState.Holding) SetState(CallState.Active);
        }

        public void PlayDtmfTone(char digit) => DtmfTones.Add(digit);
        public void StopDtmfTone() => DtmfTones.Add('-');

        /// <summary>What the network does to the call; a call that ends is taken from the app.</summary>
        public void SetState(CallState state)
        {
            State = state;
            foreach (var callback in callbacks.ToArray())
                callback.OnStateChanged(this, state);
            if (state == CallState.Disconnected)
                InCallService.Remove(this);
        }

        public class Details
        {
            public Details(Android.Net.Uri handle) { Handle = handle; }
            public Android.Net.Uri Handle { get; }
        }

        public abstract class Callback
        {
            public virtual void OnStateChanged(Call call, CallState state) { }
        }
    }

    /// <summary>The app's in-call service; the stand-in's telecom binds the one the app declares.</summary>
    public abstract class InCallService : Service
    {
        internal static readonly List<Call> Calls = new List<Call>();
        private static InCallService bound;

        public virtual void OnCallAdded(Call call) { }
        public virtual void OnCallRemoved(Call call) { }

        /// <summary>A call reaches the device: the app's in-call service is handed it.</summary>
        public static Call IncomingCall(string phoneNumber)
        {
            var call = new Call(phoneNumber, CallState.Ringing);
            Calls.Add(call);
            Bind().OnCallAdded(call);
            return call;
        }

        internal static void Remove(Call call)
        {
            if (Calls.Remove(call))
                Bind().OnCallRemoved(call);
        }

        private static InCallService Bind()
        {
            if (bound == null)
            {
                var type = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "Mono.Android")).SelectMany(a => a.GetTypes())
                    .First(t => t.IsSubclassOf(typeof(InCallService)) && !t.IsAbstract);
                bound = (InCallService)Activator.CreateInstance(type);
            }
            return bound;
        }
    }


    public class TelecomManager
    {
        /// <summary>
        /// Only records the address and ignores extras; unlike Android, no outgoing Call is created
        /// or handed to the InCallService.
        /// </summary>
        public void PlaceCall(Android.Net.Uri address, Android.OS.Bundle extras)
        {
            if (!DeviceState.GrantedPermissions.Contains(Manifest.Permission.CallPhone))
                throw new Java.Lang.SecurityException("Permission denial: requires " + Manifest.Permission.CallPhone);
            DeviceState.PlacedCalls.Add(address.ToString());
        }
    }
}
