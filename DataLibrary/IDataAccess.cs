/*
 * Asynchronous data-access contract for update checks, mandates, card-check URLs, discounts, golf
 * club lookup, membership checks and per-day documents.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using DataLibrary.UpdateService;

namespace DataLibrary;

public interface IDataAccess
{
    Task<(bool, SoftwareState)> CheckUpdate(int clubId, int kasse);
    Task<Pelroro.Mandate[]> GetMandates(int clubId);
    Task<string> GetCardCheckUrl(int acceptance);
    /// <summary>
    /// discountType may be null, and the round is passed as a string, not as a RoundType.
    /// </summary>
    Task<List<CheckinTerminals.Models.Discount>> GetSelectedDiscount(CheckinTerminals.Enums.DiscountType? discountType, string round);
    Task<CheckinTerminals.Models.GolfClub> GetGc(string dgv);
    Task<bool> VerifyAsMember(int dgv);

    Task<List<Pelroro.Data>> GetDocumentsForDay(DateTime date);
}
