/*
 * Navigation targets with explicit values 0 to 10. None is 10, not 0, so an unassigned value
 * equals Register.
 */
namespace Start.Enumerations
{
    public enum NavigationViews
    {
        Register = 0,
        Selling = 1,
        Mandanten = 2,
        Platzbelegung = 3,
        Setting = 4,
        Statistic = 5,
        Clearing = 6,
        LocalHelp = 7,
        OnlineHelp = 8,
        Beenden = 9,
        None = 10,
    }
}
