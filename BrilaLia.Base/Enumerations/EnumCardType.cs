/*
 * Lists three card kinds, whose enum values run from 0 to 2.
 */
using Ardalis.SmartEnum;

namespace BrilaLia.Base.Enumerations;

public enum EnumCardType
{
    Contacted,
    Contactless,
    Mifare
}
