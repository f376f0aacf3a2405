/*
 * FreeLifes is 0; FreeCoins and FreeMoves follow implicitly as 1 and 2.
 */
using UnityEngine;

public enum VideoResultAction
{
		FreeLifes = 0,
		FreeCoins,
		FreeMoves
}
