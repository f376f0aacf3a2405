/*
 * Binary type tags numbered 1 to 7, then 9 and 10; neither 0 nor 8 names a member.
 */
namespace SimpleJSON
{
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,
        String = 9,
        Number = 10
    }
}
