/*
 * Declares asynchronous mandate lookups, either all mandates or those for one club, plus a
 * synchronous refresh that returns a boolean.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PelroRo.MongoModels;

namespace PelroRo.Services;

public interface IWebApi
{
    Task<List<Mandate>> GetAllMandates();
    Task<List<Mandate>> GetMandatesByClubId(int clubId);
    bool Refresh();
}
