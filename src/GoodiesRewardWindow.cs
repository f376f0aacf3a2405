using UnityEngine;

/// <summary>
/// Shows what the player has just been given (bonus packages, extra moves...); its button only
/// closes it.
/// </summary>
public class GoodiesRewardWindow : GoodiesBaseWindow
{
    public tk2dSprite Icon;
    public TextMeshController CountText;

    public void Init(RewardTypes type, int count)
    {
        Icon.SetSprite(GetSpriteName(type));
        CountText.Text = "+" + count;
        CountText.Commit();
    }

    /// <summary>
    /// The bonus icons are the in-level ones ("bonus_1" is the hoop ... "bonus_4" the hand).
    /// </summary>
    private string GetSpriteName(RewardTypes type)
    {
        switch (type)
        {
            case RewardTypes.BonusTail:
                return "bonus_1";
            case RewardTypes.BonusMagicWand:
                return "bonus_2";
            case RewardTypes.BonusTornado:
                return "bonus_3";
            case RewardTypes.BonusHand:
                return "bonus_4";
            case RewardTypes.BonusChest:
                return "chest_opened";
            case RewardTypes.Lives:
                return "lives";
            case RewardTypes.Moves:
                return "moves";
            default:
                return "coins";
        }
    }
}
