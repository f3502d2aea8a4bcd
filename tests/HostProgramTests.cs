using System.IO;
using HostProgram;
using HostStandIn;
using Xunit;

public class HostProgramTests
{
    [Theory]
    [InlineData("foo", "Unknown command \"FOO\".  Press F1 for help.")]
    [InlineData("_Bar", "Unknown command \"_BAR\".  Press F1 for help.")]
    public void UnknownCommandGetsTheHostsAnswer(string typed, string answer)
    {
        var output = new StringWriter();
        HostSession.Output = output;
        try
        {
            HostSession.OpenDrawing("sample.dwg.json");
            new CommandHost().Run(new StringReader(typed + "\n"));
        }
        finally
        {
            HostSession.Output = System.Console.Out;
            HostSession.CloseAll();
        }
        Assert.Contains(answer, output.ToString());
    }
}
