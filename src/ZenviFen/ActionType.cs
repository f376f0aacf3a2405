/*
 * None is -1, so the default zero value is Invite, not None.
 */
namespace ZenviFen
{
    public enum ActionType
    {
        None = -1,
        Invite = 0,
        Coins = 1,
        FirstAction = 2,
        SecondAction = 3,
        Level11 = 4
    }
}
