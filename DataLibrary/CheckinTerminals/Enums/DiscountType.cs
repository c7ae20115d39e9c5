/*
 * Discount categories; NotSet comes first, so it is the default value (0).
 */
namespace DataLibrary.CheckinTerminals.Enums;

public enum DiscountType
{
    NotSet,
    Senior,
    Student,
    Child,
    Member,
    Special
}
