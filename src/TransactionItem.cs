/*
 * None plus eight packages, implicitly numbered 0 to 8 in declaration order.
 */
using UnityEngine;

public enum TransactionItem
{
	None,
	Package1,
	Package2,
	Package3,
	Package4,
	Package5,
	Package6,
	Package7,
	Package8
}
