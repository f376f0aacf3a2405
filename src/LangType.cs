/*
 * Eleven language codes numbered from 1, so zero names no member.
 */
using UnityEngine;

public enum LangType
{
	RU = 1,
	EN = 2,
	FR = 3,
	DE = 4,
	PT = 5,
	IT = 6,
	ES = 7,
	TR = 8,
	KR = 9,
	JP = 10,
	CN = 11,
}
