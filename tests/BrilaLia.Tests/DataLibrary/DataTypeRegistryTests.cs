using DataLibrary.Pelroro.DataTypes;
using MongoDB.Entities;

namespace BrilaLia.Tests.DataLibrary;

/// <summary>
/// The booking types: the fixed ones, and the dynamic ones that are stored in MongoDB.
/// </summary>
[Xunit.Collection("Databases")]
public class DataTypeRegistryTests
{
    [Fact]
    public async Task Dynamic_types_are_stored_refused_twice_and_deleted_while_fixed_types_stay()
    {
        var registry = DataTypeRegistry.Instance;
        await registry.InitializeAsync();

        await registry.RegisterDynamicType("T1", "Turnier");

        Assert.True(await DB.Find<DataType>().Match(t => t.Kuerzel == "T1").ExecuteAnyAsync());
        Assert.True(registry.GetByKuerzel("T1").IsDynamisch);
        await Assert.ThrowsAsync<ArgumentException>(() => registry.RegisterDynamicType("T1", "Turnier"));
        await Assert.ThrowsAsync<ArgumentException>(() => registry.RegisterDynamicType("R18", "18-Loch Runde"));

        Assert.False(await registry.DeleteDynamicType("R9"));
        Assert.True(await registry.DeleteDynamicType("T1"));

        Assert.Null(registry.GetByKuerzel("T1"));
        Assert.NotNull(registry.GetByKuerzel("R9"));
        Assert.False(await DB.Find<DataType>().Match(t => t.Kuerzel == "T1").ExecuteAnyAsync());
    }
}
