/*
 * MongoDB.Entities document holding one software's install, run and update status for a ClubId and
 * InstanceId.
 */
using MongoDB.Entities;

namespace PelroRo.MongoModels;

public class SoftwareState : Entity
{
    public int ClubId { get; set; }

    public int InstanceId { get; set; }

    public string SoftwareName { get; set; }
    public string SoftwareVersion { get; set; }
    public string UpdateMessage { get; set; }
    public string UpdateUrl { get; set; }
    
    public bool IsInstalled { get; set; }
    public bool IsRunning { get; set; }
    public bool IsUpdateAvailable { get; set; }
    public bool IsEnabled { get; set; }
    /// <summary>
    /// New records opt into auto-update unless set otherwise, while the other flags start false.
    /// </summary>
    public bool IsAutoUpdate { get; set; } = true;
    
    public string RustdeskUrl { get; set; }
    public string RustdeskToken { get; set; }

}
