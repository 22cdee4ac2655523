/*
 * Each test builds its own scene and drives it the way the example does, through command and send.
 * Results are read from the main window's console Text, the pop-up's message and the stub
 * adapter's state. The FTDI_DEVICES variable decides which adapters count as plugged in, and
 * Dispose clears it. Because that variable and the engine's static members are shared, tests must
 * run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using FTD2XX_NET;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tests change FTDI_DEVICES and the engine's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts from a freshly built scene.
    /// </summary>
    Scene scene = Scene.build();

    FTDI device => scene.parallelCom.myFtdiDevice;
    string console => scene.mainWindow.consoleApplication.text;

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("FTDI_DEVICES", null);
    }

    // Plugs one adapter and runs what start-up runs once access is granted.
    void openAdapter()
    {
        // Listing serial FT5X1 lets OpenBySerialNumber find it.
        Environment.SetEnvironmentVariable("FTDI_DEVICES", "FT5X1");
        scene.parallelCom.initFTDI();
    }

    static string output(Action action)
    {
        // Console output is captured here because the stub's print and OpenURL write to Console.
        // The finally restores standard output even when the action throws.
        TextWriter standard = Console.Out;
        StringWriter captured = new StringWriter();
        Console.SetOut(captured);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(standard);
        }
        return captured.ToString();
    }

    [Theory]
    [InlineData(2560, 1440, 560, 790)]
    [InlineData(2560, 1080, 360, 640)]
    [InlineData(1920, 1440, 360, 640)]
    public void windowSizeFollowsTheDisplay(int width, int height, int windowWidth, int windowHeight)
    {
        Screen.currentResolution = new Resolution { width = width, height = height };
        // fullScreen starts true, so the assert shows that Awake turned it off.
        Screen.fullScreen = true;
        scene.send("Awake");
        Assert.Equal((windowWidth, windowHeight, false), (Screen.width, Screen.height, Screen.fullScreen));
    }

    [Fact]
    public void startUpWithTheLicenceRefusedShowsTheBlockerAndLeavesTheDevice()
    {
        // The adapter is plugged in, but the local validation page is not expected to answer OK.
        // The blocker therefore comes up, the port stays closed, and async is refused with its
        // button untouched.
        Environment.SetEnvironmentVariable("FTDI_DEVICES", "FT5X1");
        scene.send("Awake");
        Assert.True(scene.loader.activeSelf);
        scene.send("Start");
        Assert.False(scene.loader.activeSelf);
        Assert.True(scene.blocker.activeSelf);
        Assert.False(device.IsOpen);
        scene.command("async");
        Assert.True(scene.mainWindow.asyncBitBang.interactable);
    }

    [Fact]
    public void accessIsRefusedWhenThePageCannotBeReached()
    {
        // Nothing listens on port 1, so the request fails and accessGranted returns false instead
        // of throwing.
        scene.xploit.validationPage = "http://127.0.0.1:1/validate.php?mac=";
        Assert.False(scene.xploit.accessGranted());
    }

    [Fact]
    public void initFTDIReportsTheOpenedAdapterOrNoDevice()
    {
        scene.parallelCom.initFTDI();
        Assert.Equal(">>Status Port: NO DEVICE FOUND...", console);
        Assert.StartsWith("Failed to read data.", scene.popUp().message.text);
        // The first pop-up is closed so that popUp() below finds the new one.
        scene.command("ok");

        openAdapter();
        Assert.True(device.IsOpen);
        Assert.Equal(">>Status Port: OK...\r\nPort opened successfully\r\nSerial: FT5X1", console);
        Assert.StartsWith("Port opened successfully in Mode Asynchronous Bit Bang.", scene.popUp().message.text);
    }

    [Fact]
    public void modeButtonsSetTheDeviceModeAndDisableOnlyThePressedButton()
    {
        Button[] buttons = { scene.mainWindow.asyncBitBang, scene.mainWindow.syncBitbang, scene.mainWindow.resetMode };
        scene.command("async");
        // While no port is open, the command fails and all three buttons stay enabled.
        Assert.EndsWith(">--Error(1)", console);
        Assert.All(buttons, b => Assert.True(b.interactable));

        openAdapter();
        // The stub's private mode field is read by reflection. Each tuple gives a command, the
        // mode byte expected afterwards, and the index of the one button expected disabled. For
        // example, "sync" should give 0x04 and {true, false, true}.
        FieldInfo mode = typeof(FTDI).GetField("mode", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach ((string command, int expected, int pressed) in new[] { ("sync", 0x04, 1), ("reset", 0x00, 2), ("async", 0x01, 0) })
        {
            scene.command(command);
            Assert.Equal((byte)expected, mode.GetValue(device));
            Assert.Equal(new[] { pressed != 0, pressed != 1, pressed != 2 }, Array.ConvertAll(buttons, b => b.interactable));
        }
    }

    [Fact]
    public void writePutsTheTypedByteOnThePinsAndIgnoresAnEmptyField()
    {
        openAdapter();
        // With an empty field, nothing is echoed and the console still shows the port status.
        scene.command("write");
        Assert.StartsWith(">>Status Port: OK", console);

        scene.command("write 165");
        Assert.Equal(">> 165", console);
        Assert.Equal("", scene.parallelCom.inputConsole.text);
        // In a bit-bang mode this call samples the pins once more, so the last byte read is the
        // 165 just written.
        uint available = 0, read = 0;
        device.GetRxBytesAvailable(ref available);
        device.Read(out string pins, available, ref read);
        Assert.Equal((char)165, pins[pins.Length - 1]);
    }

    [Fact]
    public void quitClosesThePortWhenOneIsOpen()
    {
        // With no port open, quit still prints the closing line and ends the loop.
        scene.command("quit");
        Assert.True(scene.quit);
        Assert.StartsWith(">>Closing port...", console);

        openAdapter();
        scene.command("quit");
        Assert.False(device.IsOpen);
        Assert.Equal(">>Port Closed...", console);
    }

    [Theory]
    [InlineData(Xploit.NONE_BUTTON, false)]
    [InlineData(Xploit.GO_PAGE, true)]
    [InlineData(Xploit.ONLY_QUIT, true)]
    public void popUpOkClosesItAndActs(int action, bool quits)
    {
        // The copy's fields point at its own Text and Buttons, and it is active and tagged PopUp,
        // so popUp() finds it.
        GameObject popUp = UnityEngine.Object.Instantiate(scene.popUpPrefab, scene.canvas);
        popUp.GetComponent<PopUpGenerator>().passData("Hello", true, action, "http://vendor.example/page");
        Assert.Equal("Hello", scene.popUp().message.text);
        string printed = output(() => scene.command("ok"));
        Assert.Null(scene.popUp());
        Assert.Equal(quits, scene.quit);
        // Only GO_PAGE prints the page, through the stub's OpenURL.
        Assert.Equal(action == Xploit.GO_PAGE, printed.Contains("http://vendor.example/page"));
    }

    [Fact]
    public void popUpCloseNowQuits()
    {
        // With no adapter plugged in, initFTDI leaves a pop-up up for close to act on.
        scene.parallelCom.initFTDI();
        scene.command("close");
        Assert.True(scene.quit);
    }

    [Fact]
    public void toggleLabelShowsOnOrOffText()
    {
        scene.send("Awake");
        Text label = scene.toggle.GetComponent<Text>();
        scene.toggle.ToggleText(true);
        Assert.Equal("ON", label.text);
        scene.toggle.ToggleText(false);
        Assert.Equal("OFF", label.text);
    }

    [Fact]
    public void requestMailsTheVendorOrReportsNoConnection()
    {
        // MAILDIR must be set. The mail sent through localhost is expected in its new folder, and
        // comparing file lists before and after picks out the one new message. Replacing "\n "
        // joins folded header lines.
        string maildir = Path.Combine(Environment.GetEnvironmentVariable("MAILDIR"), "new");
        string[] before = Directory.Exists(maildir) ? Directory.GetFiles(maildir) : new string[0];
        scene.command("request 42 me@example.org");
        Assert.StartsWith("Your E-Mail Has been sent.", scene.popUp().message.text);
        string mail = File.ReadAllText(Assert.Single(Directory.GetFiles(maildir).Except(before))).Replace("\r", "").Replace("\n ", " ");
        Assert.Contains("Subject: Request Parallel to USB silence sent by :: Subject[42]Email [me@example.org]", mail);
        Assert.Contains("ID [" + scene.xploit.getMacAddress() + "]", mail);
        scene.command("ok");

        scene.webManager.smtpHost = "127.0.0.2";
        scene.command("request 42 me@example.org");
        Assert.StartsWith("No internet connection.", scene.popUp().message.text);
    }

    [Fact]
    public void contactOpensTheVendorsContactPage()
    {
        Assert.Equal("http://vendor.example/contact.php", output(() => scene.command("contact")).Trim());
    }
}
