/*
 * Shell view model contract holding the register toggle state, the mandant label text and an
 * assembly version string, plus a SetAssemblyVersion method.
 */
using MongoDB.Entities;
using BrilaLia.Base.Helpers;

namespace BrilaLia.Base.Interfaces;

public interface IShellViewModel : Regions.IViewModelFirst
{
    bool IsRegisterChecked { get; set; }

    string MandantLabel { get; set; }

    string ScAssemblyVersion { get; set; }

    void SetAssemblyVersion();
}
