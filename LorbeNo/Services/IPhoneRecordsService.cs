/*
 * Reads call records from the device a page at a time by start position and count, or only the
 * last one.
 */
using LorbeNo.Models;
using System.Collections.Generic;

namespace LorbeNo.Services {
    public interface IPhoneRecordsService {
        List<PhoneRecord> GetPhoneRecordsFromDevice(int startPosition, int amount);
        PhoneRecord GetLastPhoneRecord();
    }
}
