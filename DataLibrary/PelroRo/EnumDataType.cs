/*
 * Lists the data type codes that DataTypeConverter shows and parses by member name.
 */
namespace DataLibrary.Pelroro;

public enum EnumDataType
{
    K,
    V,
    RV,
    R18,
    R9,
    S,
    P, U, E,
    Alle,
    C,
    A,
    Error
}
