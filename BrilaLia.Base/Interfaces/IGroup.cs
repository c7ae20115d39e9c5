/*
 * Describes a named, optionally numbered group holding a list of int card values.
 */
namespace BrilaLia.Base.Interfaces;

public interface IGroup
{
    public int? GroupNr { get; set; }

    public string GroupName { get; set; }

    public List<int> Cards { get; set; }
}
