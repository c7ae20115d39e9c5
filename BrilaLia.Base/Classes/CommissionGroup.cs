/*
 * Models commission groups. CommissionGroup is a bindable row whose setters all pass through
 * SetProperty from ViewModelBase. CommissionGroupContainer adds a list of such rows and an
 * optional group number to the text fields of CommissionGroupHeader. The header and the container
 * assign their fields directly, with no SetProperty call.
 */
using System.Collections.Generic;
using BrilaLia.Base.Regions;

namespace BrilaLia.Base.Classes;

public class CommissionGroup : ViewModelBase
{
    private bool _isCustomerChecked;
    private decimal _restRoundsLocal;
    private string _name;
    private string _cardNumber;
    private int _nr;
    private decimal _restRoundsTotal;

    public int Nr
    {
        get => _nr;
        set => SetProperty(ref _nr, value);
    }

    public string CardNumber
    {
        get => _cardNumber;
        set => SetProperty(ref _cardNumber, value);
    }

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public decimal RestRoundsTotal
    {
        get => _restRoundsTotal;
        set => SetProperty(ref _restRoundsTotal, value);
    }
    /// <summary>
    /// RestRoundsLocal and RestRoundsTotal are stored separately, and nothing here derives one from
    /// the other.
    /// </summary>
    public decimal RestRoundsLocal
    {
        get => _restRoundsLocal;
        set => SetProperty(ref _restRoundsLocal, value);
    }

    public bool IsCustomerChecked
    {
        get => _isCustomerChecked;
        set => SetProperty(ref _isCustomerChecked, value);
    }
}

/// <summary>
/// Inherits Commissioner, GroupName and CardLabel, so one object carries both the header text and
/// the rows.
/// </summary>
public class CommissionGroupContainer:CommissionGroupHeader
{
    /// <summary>
    /// Null until assigned; the list is exposed as it is, so adding to it changes the container's
    /// contents in place.
    /// </summary>
    private List<CommissionGroup> _groups;

    /// <summary>
    /// Null when no group number is set.
    /// </summary>
    private int? _groupNr;

    public List<CommissionGroup> Groups
    {
        get => _groups;
        set => _groups = value;
    }

    public int? GroupNr
    {
        get => _groupNr;
        set => _groupNr = value;
    }
}

public class CommissionGroupHeader
{
    private string _cardLabel;

    private string _commissioner;

    private string _groupName;

    public string Commissioner
    {
        get => _commissioner;
        set => _commissioner = value;
    }

    public string GroupName
    {
        get => _groupName;
        set => _groupName = value;
    }

    public string CardLabel
    {
        get => _cardLabel;
        set => _cardLabel = value;
    }
}
