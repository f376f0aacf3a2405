/*
 * Links a bank package's purchase type to its price, coin and bonus-coin text meshes.
 */
using System;

[Serializable]
public class GoodiesBankItem
{
    public PurchaseType PurchaseItem;

    public TextMeshController Price;

    public TextMeshController Coins;

    public TextMeshController CoinsForFreeText;

    public int CoinsForFree;
}
