/*
 * Byte-backed status for a record: not processed, processed or skipped.
 */
using Belveren.WTO.Globalization;

namespace Belveren.Helper.WTODataGenerator
{
    public enum RecordProcessStatus : byte
    {
        NotProcessed = 0,
        Processed = 1,
        Skipped = 2,
    }
}
