/*
 * Abstraction over the current phone call: actions such as answer, reject, hold and DTMF tones,
 * the number and state, and an event that reports state changes as text.
 */
using System;
using System.Threading.Tasks;

namespace LorbeNo.Services {
    public interface ICallManageService {
        void Answer();
        void Hangup();
        void Reject();
        void Hold();
        void Unhold();
        void PlayDtmfTone(char digit);
        void StopDtmfTone();
        string PhoneNumber { get; }
        Task<string> GetCallerName();
        string CallState { get; }
        event Action<string> OnCallStateChange;
    }
}
