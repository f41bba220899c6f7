using JTHttpsCertification;
using Xunit;

// Mono's Windows Forms and fontconfig are not safe for forms made on two threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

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
