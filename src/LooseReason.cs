/*
 * Two loss causes, with Time as 0 and so the default value.
 */
using UnityEngine;

public enum LooseReason
{
	Time,
	Steps
}
