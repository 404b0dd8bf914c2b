using Xunit;

public class BuildTests
{
    [Fact]
    public void Placeholder() { Assert.True(true); }
}
