/*
 * Three keyword values; Soll is the default, with underlying value zero.
 */
namespace Bravelio.Applications.Zalridex.Code.Enumerations
{
    public enum ReceiveKeyword
    {
        Soll,
        Ist,
        Kern
    }
}
