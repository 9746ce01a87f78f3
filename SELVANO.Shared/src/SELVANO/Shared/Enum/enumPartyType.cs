/*
 * Roles a party can take, numbered from one, so the default value zero matches no named member.
 */
namespace SELVANO.Shared.Enum
{
    public enum enumPartyType
    {
        Sender = 1,
        ToRecipient = 2,
        CCRecipient = 3,
        BccRecipient = 4,
        RequiredAttendee = 5,
        OptionalAttendee = 6,
        Organizer = 7,
        Regarding = 8,
        Owner = 9,
        Resource = 10,
        Customer = 11,
        Partner = 12
    }
}
