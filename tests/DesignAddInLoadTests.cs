using System;
using System.Diagnostics;
using Xunit;

// The drainage design add-in (002) as the host program loads it: Main.Initialize checks the
// stormwater UI service; with it, the contextual-tab handler is hooked to the documents and the load
// message printed; without it, nothing is added and nothing printed. Each case is its own host
// program run, so that the add-in starts from a fresh session.
public class DesignAddInLoadTests
{
    private static string RunHost(string options, string input)
    {
        var start = new ProcessStartInfo("dotnet", "Host.dll " + options + " sample.dwg.json")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        using var process = Process.Start(start);
        var errors = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(input);
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output + errors.Result;
    }

    [Theory]
    [InlineData("", true)]
    [InlineData("--no-stormwater", false)]
    public void LoadsOnlyWithTheStormwaterUiService(string options, bool loaded)
    {
        // Selecting the sample pond, then its underground storage, goes through the hooked handler.
        var output = RunHost(options, "SELECT\n1D0\nSELECT\n1D1\n");

        Assert.Equal(loaded, System.Text.RegularExpressions.Regex.IsMatch(output, @"\[INFO\] [^\n]*: BelretecDrainageDesignUI Loaded\.\n"));
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("1 found", output);
    }
}
