/*
 * Tests Scom against a simulated device: xUnit builds a fresh instance per test, so each test gets
 * its own socat pair in a temporary directory, with Scom on end a and a SerialPort on end b;
 * Dispose closes both, stops socat and deletes the directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using Alsanex;
using Xunit;

// socat joins two pseudo-terminals like a null-modem cable: Scom opens end a, the test plays the device on end b.
public class ScomTests : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory().FullName;
    readonly Process socat;
    readonly SerialPort device;
    readonly Scom scom = new Scom();

    public ScomTests()
    {
        socat = Process.Start("socat", $"pty,raw,echo=0,link={dir}/a pty,raw,echo=0,link={dir}/b");
        // socat creates the links a moment after it starts, and opening either end before both
        // exist would fail.
        while (!File.Exists(dir + "/a") || !File.Exists(dir + "/b"))
        {
            Thread.Sleep(20);
        }
        // The read timeout makes a missing line fail the test instead of hanging it.
        device = new SerialPort(dir + "/b") { ReadTimeout = 2000 };
        device.Open();
    }

    public void Dispose()
    {
        scom.PortClose();
        device.Close();
        socat.Kill();
        Directory.Delete(dir, true);
    }

    bool Open() => scom.PortOpen(dir + "/a", 500, 500);

    [Fact]
    public void FindPortGivesExistingPorts()
    {
        Assert.All(scom.FindPort(), name => Assert.True(File.Exists(name), name));
    }

    [Fact]
    public void PortOpenAndClose()
    {
        Assert.False(scom.PortOpen(dir + "/none", 500, 500));
        scom.baudrate = 0;
        Assert.False(Open());
        scom.baudrate = 9600;
        Assert.True(Open());
        // A second open on a port that is already open is expected to fail.
        Assert.False(Open());
        Assert.True(scom.PortClose());
        Assert.True(Open());
    }

    [Fact]
    public void WrCmdSendsLine()
    {
        // Writing before open must not throw, and its text never reaches the device, so the first
        // line read is "hello".
        scom.WrCmd("lost");
        Open();
        scom.WrCmd("hello");
        Assert.Equal("hello", device.ReadLine());
    }

    [Fact]
    public void WrCmdRdReadsReply()
    {
        Open();
        device.WriteLine("pong");
        Assert.Equal("pong", scom.WrCmdRd("ping"));
        // No reply is pending this time, so the expected result is an empty string.
        Assert.Equal("", scom.WrCmdRd("ping"));
    }

    [Fact]
    public void WrCmdRdaReadsLines()
    {
        Assert.Throws<InvalidOperationException>(() => scom.WrCmdRda(1, "x"));
        Open();
        device.Write("one\ntwo\n");
        // Three lines are asked for but only two are sent, so the last entry is null.
        Assert.Equal(new[] { "one", "two", null }, scom.WrCmdRda(3, "list"));
    }
}
