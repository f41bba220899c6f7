using JTHttpsCertification;
using Xunit;

public class Form1Tests
{
    [Fact]
    public void OpensWithItsIcon()
    {
        using (var form = new Form1())
        {
            Assert.NotNull(form.Icon);
        }
    }

    [Fact]
    public void RootIsAdministrator()
    {
        Assert.True(Form1.IsAdministrator());
    }
}
