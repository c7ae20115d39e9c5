/*
 * Fetches mandate lists as JSON over one shared HttpClient, either for all clubs or for one club
 * ID, and returns an empty list when the body deserializes to null.
 */
using PelroRo.MongoModels;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace PelroRo.Services;

public class WebApi : IWebApi
{
    private HttpClient _client = new();


    public async Task<List<Mandate>> GetAllMandates()
    {
        const string url = "https://www.golfcard-portal.example/golfapp/AppCard/mandates";
        var response = await _client.GetFromJsonAsync<List<Mandate>>(url);

        return response ?? [];
    }

    public async Task<List<Mandate>> GetMandatesByClubId(int clubId)
    {
        var url = $"https://www.golfcard-portal.example/golfapp/AppCard/{clubId}/mandates";
        var response = await _client.GetFromJsonAsync<List<Mandate>>(url);

        return response ?? [];
    }

    /// <summary>
    /// Replaces the shared client so later calls use a fresh HttpClient; it always returns true.
    /// </summary>
    public bool Refresh()
    {
        _client = new HttpClient();
        return true;
    }
}
