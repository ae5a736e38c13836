using System.Linq;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void FirstStartLoadsTheDefaultSave()
    {
        Start();
        Assert.Equal(0f, Data.Gold);
        Assert.Equal("0", Label("Gold"));
        Assert.True(Data.mapsData.maps[0].Unlock);
        Assert.False(Data.mapsData.maps[1].Unlock);
        Assert.All(Data.carsData.cars, c => Assert.True(c.cars[0].Unlock));
        Assert.Equal("MonsterTruck1", Data.CurrentCar.CarKey);
    }
}
