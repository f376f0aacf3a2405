/*
 * Four portal states numbered 0 to 3; Disabled is the default value.
 */
using UnityEngine;

public enum PortalState
{
	Disabled = 0,
	EnabledLocked = 1,
	EnabledUnlocked = 2,
	EndLevel = 3,	
}
