/*
 * Lists the kinds of value a JSON value can hold, numbered from zero.
 */
namespace Boomlagoon.JSON
{
    public enum JSONValueType
    {
        String = 0,
        Number,
        Object,
        Array,
        Boolean,
        Null,
    }
}
