/*
 * Declares the data access contract for cards, customers, bookings, groups, stations, mandates,
 * settings and software updates, mixing Task-returning calls with synchronous ones. Most card
 * operations identify a card by its number together with an acceptance value. The number is typed
 * as int in some methods and string in others. Some lookups also take a mandant, either as an int
 * or as MandantType. Selling operations return their outcome as a bool paired with a string, not
 * as a plain Task.
 */
using BrilaLia.Base.Classes;
using BrilaLia.Base.Enumerations;
using BrilaLia.Base.Helpers;
using PelroRo.MongoModels;

namespace BrilaLia.Base.Interfaces;

public interface IDataService
{
    Task SaveProtocol(string paramater, object value);

    public Task SaveSetting(string key, int kasse, string value);

    public Task<decimal> GetRestRounds(int cardNumber, int acceptance);

    Task<bool> BookingAccess(CommissionGroup commissionGroup, string dataType, string name, string firstName, MandantType mandant);

    Task<bool> BookingAccess(string cardNumber, string dataType, string name, string firstName, string email, int acceptance);

    /// <summary>
    /// selling defaults to false when omitted.
    /// </summary>
    Task<CardStatusResponse> GetCardMetaData(CardMetaData cardMeta, bool selling = false);

    Task<bool> ChangeCardData(string oldCard, string cardNumber, string acceptance);

    List<Tuple<int, MandantType>> GetMandantenList();

    ICustomer GetCustomer(int customerNr);

    string GetKundenPin(int? cardNumber, int acceptance);

    Task<IStation> GetStation(int clubId, int mandant);

    Task<List<IGroup>> GetGroups(int acceptance);

    List<IData> GetData(int clubId, int mandant, bool mwst, int option, DateTime dateStart, DateTime dateEnd);

    Task<List<ICard>> GetCardsByGroup(int group);

    List<IData> GetListData(string dataType, int mandant, int? cardNumberStart, int? cardNumberEnd, DateTime dateStart, DateTime dateEnd, int? clubId, int? i);

    Task<(bool, string)> SellFenroLinMini(string cardNumber, ICustomer currentCustomer);

    Task<(bool, string)> SellFenroLinMaxi(string cardNumber, ICustomer currentCustomer);

    Task<ICustomer> GetCustomerByCard(string cardNumber, MandantType mandant);

    Task<ICard> GetCard(string cardNumber, MandantType mandant);

    /// <summary>
    /// The result is an unnamed int and decimal pair, so callers read it by position.
    /// </summary>
    Task<(int, decimal)> UpdateCardState(string cardNumber, int acceptance, int anzahl);

    bool IsCardNotFenroLin(CardMetaData cardMeta);

    /// <summary>
    /// SellFenroLinFlexi has two overloads, and only this one receives maxRounds and restRounds
    /// from the caller.
    /// </summary>
    Task<(bool, string)> SellFenroLinFlexi(string cardNumber, ICustomer currentCustomer, int maxRounds, decimal restRounds);

    Task<(bool, string)> SellFenroLinFlexi(string cardNumber, ICustomer currentCustomer);

    Task<bool> SaveManuallAccess(string dataType, string acceptance, string cardNumber, int clubId, DateTime selectedDate, string lastName, string firstName);

    Task<string> GetNextFree(int mandant);

    void UpdateStation(IStation station);

    void SetUpdate(int clubId);

    Task<(bool, string)> SellWeltaBexCard(string cardNumber, ICustomer currentCustomer);

    /// <summary>
    /// discountedPrice defaults to 0.00m when omitted.
    /// </summary>
    Task<(bool, string)> SellGardeVexCard(string cardNumber, ICustomer currentCustomer, decimal metaTagSellPrice, decimal discountedPrice = 0.00m);

    Task<decimal> GetMaxRounds(int cardNumber, int acceptance);

    void Initialize(int clubId);

    Task<Mandate[]> GetMandates(int clubId);

    public Dictionary<string, string> GetAppRefs();
    Task SetKey(string key, int kasse, object value);

    /// <summary>
    /// GetKey has two overloads, keyed by key alone or by key plus kasse; both take an optional
    /// defaultValue that is null when omitted.
    /// </summary>
    Task<object> GetKey(string key, object defaultValue = null);

    Task<object> GetKey(string key, int kasse, object defaultValue = null);

    /// <summary>
    /// Each element is a named tuple, and clubId is optional with a null default.
    /// </summary>
    Task<List<(string soft, string hard, string cardType, decimal sellingAmount, decimal maxAmount, int acceptance, int? mandant, decimal restAmount)>> GetMeta(int acceptance, bool digital, int? clubId = null);

    Task<(bool, SoftwareState)> CheckUpdate(int clubId, int instanceId);
}
