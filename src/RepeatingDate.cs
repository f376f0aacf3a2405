/*
 * Pairs a DateTime with an integer repeat value, both set only through the constructor.
 */
using UnityEngine;
using System;

public class RepeatingDate
{
    public DateTime Date;
    public int RepeatingDays;

    public RepeatingDate(DateTime date, int repeatingSeconds)
    {
        Date = date;
        RepeatingDays = repeatingSeconds;
    }
}
