/*
 * Activity kinds with explicit integer values; the numbering jumps after Note, so any stored
 * integer must match one of these exact values.
 */
namespace SELVANO.Shared.Enum
{
    public enum enumActivityType
    {
        File = 0,
        Task = 1,
        PhoneCall = 2,
        Email = 3,
        Document = 4,
        Meeting = 5,
        Service = 6,
        Personal = 7,
        Note = 8,
        Plan = 20,
        InternalMeeting = 51,
        Lead = 80,
        Holiday = 98,
        Exchange = 99
    }
}
