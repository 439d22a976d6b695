/*
 * Tests the module's lifecycle and reboot path through the static Connector, checking console
 * output captured separately for each test.
 */
using System;
using System.IO;
using Ixvera.Ctlrsvc.Swup;
using Xunit;

public class SwupSsmTests
{
    private readonly StringWriter mOut = new();

    public SwupSsmTests()
    {
        // xUnit creates a new class instance for each test, so every test writes to its own empty
        // writer.
        Console.SetOut(mOut);
    }

    [Fact]
    public void StartAndStop()
    {
        var module = new SwupSsm();
        Assert.Same(module, Connector.GetInstance().GetISwupSsm());
        module.Start();
        Assert.Equal("Connected", module.State);
        module.Stop();
        Assert.Contains("SSM: Swup2 unregistered", mOut.ToString());
        Assert.Null(Connector.GetInstance().GetISwupSsm());
        Assert.Equal("Terminated", module.State);
    }

    [Fact]
    public void RebootPreparesForShutdown()
    {
        new SwupSsm().Start();
        ISwupSsm swup = Connector.GetInstance().GetISwupSsm();
        swup.SystemReboot();
        Assert.Contains("prepared, Reboot", mOut.ToString());
        int kept = 0, removed = 0;
        OnPrepareForShutdownEvent remove = () => removed++;
        swup.OnPrepareForShutDownEventHandler += () => kept++;
        swup.OnPrepareForShutDownEventHandler += remove;
        // Removing the same delegate instance unsubscribes it, so the next reboot runs only the
        // kept handler, giving (1, 0).
        swup.OnPrepareForShutDownEventHandler -= remove;
        // Drops the first reboot's output so EndsWith sees only the second reboot's output.
        mOut.GetStringBuilder().Clear();
        swup.SystemReboot();
        Assert.Equal((1, 0), (kept, removed));
        Assert.EndsWith("prepared, Reboot\n", mOut.ToString());
    }
}
