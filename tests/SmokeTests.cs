using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void RegisterGivesIds()
    {
        Visitor v = Register();
        Assert.NotEqual(0, v.VisitorData.Id);
    }
}
