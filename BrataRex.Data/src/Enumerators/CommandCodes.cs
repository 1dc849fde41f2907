/*
 * Names three command codes, Curve, Auto and Manual, with fixed values 1 to 3.
 */
namespace BrataRex.Data.Enumerators
{
    public enum CommandCodes
    {
        Curve = 1,
        Auto = 2,
        Manual = 3
    }
}
