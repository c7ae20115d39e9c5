/*
 * Records, for one club and instance, a software package's install, run and update status and its
 * remote-access values.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;

namespace DataLibrary.UpdateService;
[ObservableObject]
public partial class SoftwareState : Entity
{
    /// <summary>
    /// New records opt into automatic updates unless this is set to false.
    /// </summary>
    public bool IsAutoUpdate { get; set; } = true;

    public int ClubId { get; set; }
    public int InstanceId { get; set; }
    public string? SoftwareName { get; set; }
    public string? SoftwareVersion { get; set; }
    public string? UpdateMessage { get; set; }
    public string? UpdateUrl { get; set; }
    public bool IsInstalled { get; set; }
    public bool IsRunning { get; set; }
    public bool IsUpdateAvailable { get; set; }
    public bool IsEnabled { get; set; }
    public string? RustdeskUrl { get; set; }
    public string? RustdeskToken { get; set; }
}
