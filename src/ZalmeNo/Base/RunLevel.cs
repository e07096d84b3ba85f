/*
 * Lists run levels, where High is -100, Medium is the default 0 and Low is 100. Sorting by value
 * puts High first.
 */
namespace ZalmeNo.Base
{
    public enum RunLevel
    {
        High = -100, Medium = 0, Low = 100,
    }
}
