/*
 * Six transaction reasons numbered 0 to 5; Simple is the default value.
 */
using UnityEngine;

public enum TransactionReason
{
	Simple = 0,
	Item = 1,
	Moves = 2,
	Lives = 3,
	Season = 4,
	Action = 5,
}
