/*
 * Links a user name and number to a Mandant number and Userkuerzel.
 */
namespace PelroRo.Models;

public class UserRight
{
    public int Id { get; set; }

    public string UserName { get; set; }

    public int UserNumber { get; set; }

    public int Mandant { get; set; }

    public string Userkuerzel { get; set; }
}
