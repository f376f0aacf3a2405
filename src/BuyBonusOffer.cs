/*
 * Describes one offer in the bonus purchase window: title, description, sprite, reward type and
 * two packages.
 */
using System;
using UnityEngine;

[Serializable]
public class BuyBonusOffer
{
    public BonusTypes BonusType;

    public RewardTypes RewardType;

    public LangElement Title;

    public LangElement Desc;

    public string SpriteName;

    public BonusPackageType BonusPackage1;

    public BonusPackageType BonusPackage2;
}
