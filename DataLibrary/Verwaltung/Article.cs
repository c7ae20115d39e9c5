using System;
using System.Text.Json.Serialization;
using DataLibrary.Pelroro;
using MongoDB.Entities;
namespace DataLibrary.Verwaltung;

/// <summary>
/// Entity for a sellable article with a type, a unit value, a description, a ValueAddedTax
/// defaulting to 19.00, and optional acceptance and deposit values. Order embeds an Article and
/// multiplies its Value by the ordered quantity.
/// </summary>
public class Article : Entity, ICreatedOn, IModifiedOn
{
    public Article()
    {
    }
    public EnumArticleType ArticleType { get; set; }
    public decimal Value { get; set; }
    public string ArticleName { get; set; }
    public string Description { get; set; }
    public decimal ValueAddedTax { get; set; } = 19.00M;
    public int? Acceptance { get; set; }
    public decimal? Deposit { get; set; }
    public string DefaultAccessoir { get; set; }

    public DateTime CreatedOn { get; set; }

    public DateTime ModifiedOn { get; set; }
}
