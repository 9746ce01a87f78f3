/*
 * Task progress states numbered zero to four, with TaskNotStarted as default.
 */
namespace SELVANO.Shared.Enum
{
    public enum enumTaskStatus
    {
        TaskNotStarted = 0,
        TaskInProgress = 1,
        TaskComplete = 2,
        TaskWaiting = 3,
        TaskDeferred = 4
    }
}
