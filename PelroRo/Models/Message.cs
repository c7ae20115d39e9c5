/*
 * Message record with numeric and string keys, display text and a modal flag.
 */
namespace PelroRo.Models;

public class Message
{
    public int Id { get; set; }
    public string? IdStr { get; set; } = null;
    public string? Display { get; set; } = null;
    public bool Modal { get; set; }
}
