/*
 * Builds test event strings whose ids rise by one on each call.
 */
using UnityEngine;

public class TestEventEmitter
{
    private int _startIndex;
    public TestEventEmitter(int startIndex = 0)
    {
        _startIndex = startIndex;
    }

    public string GetEvent()
    {
        // Incrementing before building the string makes the first id startIndex + 1, e.g. 1 for
        // the default 0.
        _startIndex++;
        return "{\"id\":" + _startIndex + ", array: [ 1, 2 ] }";
    }
}
