/*
 * Invitation response states, numbered zero through five, from no response to not responded.
 */
namespace SELVANO.Shared.Enum
{
    public enum enumInvitationResponse
    {
        olResponseNone = 0,
        olResponseOrganized = 1,
        olResponseTentative = 2,
        olResponseAccepted = 3,
        olResponseDeclined = 4,
        olResponseNotResponded = 5
    }
}
