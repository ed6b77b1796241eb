/*
 * Read-only time window for an allocation, with an enabled flag.
 */
using System;

namespace Belveren.Resourcing.Model
{
    public interface IAllocation
    {
        DateTime StartTime { get; }
        DateTime EndTime { get; }
        bool Enabled { get; }
    }
}
