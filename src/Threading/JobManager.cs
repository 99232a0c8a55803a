/*
 * Declares job contracts: IJobManager.Manage takes a Job and an Action and returns a bool, and
 * ITaskState exposes a task's job, cancellation and success flags, progress values, timing and
 * status.
 */
using System;

namespace ValroVex.Threading
{
    public interface IJobManager
    {
        bool Manage(Job job, Action execute);
    }

    public interface ITaskState
    {
        Job Job { get; }
        /// <summary>
        /// Nested is itself an ITaskState, so states can form a chain.
        /// </summary>
        ITaskState Nested { get; }

        bool IsInJob { get; }

        bool IsCancellable { get; set; }
        bool Canceled { get; }
        bool Success { get; }

        ValueUnits ValueUnits { get; }
        long First { get; }
        long Last { get; }
        bool Undefined { get; }
        long Value { get; }
        double Factor { get; }
        int Percent { get; }
        TimeSpan ElapsedTime { get; }
        TimeSpan EstimatedTime { get; }
        double Average { get; }
        string Status { get; }

        object Data { get; }
    }
}
