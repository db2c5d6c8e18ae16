/*
 * Exercises the native in-call screen. Ring seeds the directory with an organization for the
 * number, fires an incoming call through InCallService and keeps the CallNativeActivity that comes
 * to the top. Helpers find views by resource id and click them, and Until polls because the screen
 * fills and updates off the test thread. Each test checks both the Call object's state and what
 * the screen shows. Dispose empties CallStorage so that calls left by one test cannot reach the
 * next.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Android;
using Android.Telecom;
using Android.Views;
using Android.Widget;
using LorbeNo.Droid;
using LorbeNo.Droid.Storage;
using Microsoft.Data.Sqlite;
using PhonesDAL;
using PhonesDAL.Models;
using Xunit;
using Id = LorbeNo.Droid.Resource.Id;

namespace LorbeNo.Tests
{
    public class InCallTests : IDisposable
    {
        /// <summary>
        /// A field initializer, so every test instance gets fresh storage before Ring writes its
        /// database there.
        /// </summary>
        private readonly string storage = TestDevice.NewStorage();
        private CallNativeActivity screen;

        /// <summary>The directory names the owner of the number; the call rings in.</summary>
        private Call Ring(string number)
        {
            using (var db = new PhonesContext(Path.Combine(storage, "phones.db")))
            {
                // EnsureCreated builds the schema when the file is new; the link then gives the
                // number an organization name for the screen to show.
                db.Database.EnsureCreated();
                db.PhoneOrganizations.Add(new PhoneOrganization { Phone = new Phone { PhoneNumber = number }, Organization = new Organization { PlaceId = "b", Name = "BOOKS CENTRE" } });
                db.SaveChanges();
            }
            // Clearing the pools closes the pooled connections this context left on the file
            // before the app's call screen reads it.
            SqliteConnection.ClearAllPools();
            var call = InCallService.IncomingCall(number);
            // The incoming call must have brought the call activity to the top; the cast throws
            // otherwise.
            screen = (CallNativeActivity)DeviceState.TopActivity;
            // The caller name turns visible only once the screen has loaded its data, so Ring
            // waits for it, up to five seconds, before returning the call.
            Assert.True(Until(() => Find(Id.caller_name).Visibility == ViewStates.Visible));
            return call;
        }

        private View Find(int id) => screen.FindViewById<View>(id);

        private string Text(int id) => screen.FindViewById<TextView>(id).Text;

        private void Press(int id) => Find(id).PerformClick();

        private static bool Until(Func<bool> condition)
        {
            // Polls every 20 ms for up to 5000 ms, then checks once more so a condition that turns
            // true at the deadline still counts. A timeout returns false rather than throwing.
            var clock = Stopwatch.StartNew();
            while (!condition() && clock.ElapsedMilliseconds < 5000)
                Thread.Sleep(20);
            return condition();
        }

        public void Dispose()
        {
            // Removes stored numbers one at a time until TryGetCallNumber gives null, so a test
            // that fails mid-call leaves none behind.
            while (CallStorage.TryGetCallNumber() is string number)
                CallStorage.RemoveCall(number);
        }

        [Fact]
        public void RingingCallOpensTheScreenAndAnswerHoldHangUpChangeIt()
        {
            var call = Ring("+375291112233");

            // The lines are the number, the country and line type from its +37529 prefix, the
            // directory name, and the call state.
            Assert.Equal("+375291112233\nBelarus, mobile\nBOOKS CENTRE\nIncoming call", TestDevice.Screen());

            Press(Id.accept_call_button);
            Assert.Equal(CallState.Active, call.State);
            Assert.Equal("Active call", Text(Id.call_state));
            Assert.Equal(ViewStates.Gone, Find(Id.incoming_buttons).Visibility);
            Assert.Equal(ViewStates.Visible, Find(Id.additional_options).Visibility);
            // The elapsed-time label keeps ticking once the call is active, and reaching 2 s shows
            // that the timer runs.
            Assert.True(Until(() => Text(Id.passed_time) == "2 s"));

            // The hold button toggles, so a second press returns the call to Active.
            Press(Id.hold_call_button);
            Assert.Equal((CallState.Holding, "On hold"), (call.State, Text(Id.call_state)));
            Press(Id.hold_call_button);
            Assert.Equal((CallState.Active, "Active call"), (call.State, Text(Id.call_state)));

            // After answering, the decline button hangs up: the call disconnects, the activity
            // closes and the stored number is removed.
            Press(Id.decline_call_button);
            Assert.Equal(CallState.Disconnected, call.State);
            Assert.Empty(DeviceState.Activities);
            Assert.Null(CallStorage.TryGetCallNumber());
        }

        [Theory]
        [InlineData(false, "+375172223344")]
        [InlineData(true, "+375173334455")]
        public void DeclineRejectsWhileRingingAndHangsUpAfter(bool answered, string number)
        {
            var call = Ring(number);
            // Unanswered, the decline button must reject the call; once answered, it must
            // disconnect without a rejection.
            if (answered)
                Press(Id.accept_call_button);

            Press(Id.decline_call_button);

            Assert.Equal(CallState.Disconnected, call.State);
            Assert.Equal(!answered, call.Rejected);
            Assert.Empty(DeviceState.Activities);
        }

        [Fact]
        public void ContactNameWinsNoCityLeavesTheLineEmptyAndAKeyPlaysItsToneButADeletionNone()
        {
            // With ReadContacts granted, the contact name replaces the directory name. 112 matches
            // no city prefix, so the city view stays empty.
            DeviceState.Contacts.Add(("Mom", "112"));
            DeviceState.GrantedPermissions.Add(Manifest.Permission.ReadContacts);
            var call = Ring("112");
            Assert.Equal(("Mom", null), (Text(Id.caller_name), Text(Id.city)));

            Press(Id.accept_call_button);
            Press(Id.tone_button);
            Assert.Equal(ViewStates.Visible, Find(Id.tone_input).Visibility);
            // The asserted tones are what the call records for this text. Cutting the text back to
            // 1 adds none, so deleting characters plays no tone.
            screen.FindViewById<EditText>(Id.tone_input).Text = "1#";

            Assert.True(Until(() => call.DtmfTones.Count == 2));
            Assert.Equal(new[] { '#', '-' }, call.DtmfTones);
            screen.FindViewById<EditText>(Id.tone_input).Text = "1";
            Assert.Equal(new[] { '#', '-' }, call.DtmfTones);
            // Disconnecting from the call side rather than from the screen must also close the
            // activity.
            call.SetState(CallState.Disconnected);
            Assert.Empty(DeviceState.Activities);
        }
    }
}
