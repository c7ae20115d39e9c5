/*
 * Four origin views with explicit values 0 to 3, so stored integers map stably.
 */
using Ardalis.SmartEnum;

namespace Start.Enumerations
{
    public enum ComeFrom
    {
        ManualView = 0,
        ClearView = 1,
        RegisterView = 2,
        SellingView = 3,
    }
}
