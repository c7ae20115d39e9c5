/*
 * Card type record; WeekDay is non-nullable yet starts as null until assigned, while the other
 * fields are optional.
 */
namespace PelroRo.Models;

public class CardType
{
    public int? CardType1 { get; set; }

    public string? CardLabel { get; set; }

    public int? Acceptance { get; set; }

    public int Id { get; set; }

    public bool? Active { get; set; }

    public bool? CardMustExist { get; set; }

    public string WeekDay { get; set; } = null!;
}
