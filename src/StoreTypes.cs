/*
 * Three store targets numbered 0 to 2; Google is the default value.
 */
using UnityEngine;

public enum StoreTypes
{
	Google = 0,
	Ios = 1,
	Yandex = 2,
}
