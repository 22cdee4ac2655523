/*
 * Builds a scene of engine objects wired to one another as an editor scene would be, sends Awake
 * to every object and then Start, and afterwards turns each line of standard input into a button
 * press or a field edit. The Scene fields hold the components that commands reach directly. Its
 * object list is also handed to GameObject.scene, so pop-ups created later join it and are found
 * by tag. The quit flag, set from Application.quitting, ends the read loop in Main after the
 * current line has been handled and shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Plays the Unity player: builds the scene as the editor would, sends Awake and Start, then
// presses the buttons that standard input names.
public class Scene
{
    /// <summary>
    /// The live objects; send walks this list, and after build GameObject.scene is the same list.
    /// </summary>
    public List<GameObject> objects = new List<GameObject>();
    public GameObject loader, blocker, popUpPrefab;
    public Transform canvas;
    public MainWindow mainWindow;
    public ParallelCom parallelCom;
    public Xploit xploit;
    public WebManager webManager;
    public ToggleTextChanger toggle;
    public bool quit;

    public static Scene build()
    {
        Scene scene = new Scene();
        scene.canvas = scene.add("Canvas").transform;
        scene.loader = scene.add("Loader");
        scene.blocker = scene.add("Blocker");
        scene.blocker.SetActive(false);

        // The prefab is made with new GameObject rather than add, so it is not in objects: send
        // never reaches it, and popUp() only finds copies made by Instantiate.
        scene.popUpPrefab = new GameObject("PopUp");
        scene.popUpPrefab.tag = "PopUp";
        PopUpGenerator popUp = scene.popUpPrefab.AddComponent<PopUpGenerator>();
        // The message, ok and closeNow components share the prefab's object, so when it is
        // instantiated the copy's fields are pointed at the copy's own components.
        popUp.message = scene.popUpPrefab.AddComponent<Text>();
        popUp.ok = scene.popUpPrefab.AddComponent<Button>();
        popUp.closeNow = scene.popUpPrefab.AddComponent<Button>();

        GameObject window = scene.add("MainWindow");
        scene.mainWindow = window.AddComponent<MainWindow>();
        scene.parallelCom = window.AddComponent<ParallelCom>();
        scene.xploit = window.AddComponent<Xploit>();
        scene.xploit.validationPage = "http://127.0.0.1:8035/validate.php?mac=";
        scene.mainWindow.conexionParallelCom = scene.parallelCom;
        scene.mainWindow.asyncBitBang = scene.add("AsyncBitBang").AddComponent<Button>();
        scene.mainWindow.syncBitbang = scene.add("SyncBitBang").AddComponent<Button>();
        scene.mainWindow.resetMode = scene.add("ResetMode").AddComponent<Button>();
        scene.mainWindow.consoleApplication = scene.add("Console").AddComponent<Text>();
        scene.parallelCom.inputConsole = scene.add("InputConsole").AddComponent<InputField>();
        scene.parallelCom.conexionMainWindow = scene.mainWindow;
        scene.parallelCom.conexionXploit = scene.xploit;
        scene.parallelCom.popUpPrefab = scene.popUpPrefab;
        scene.parallelCom.popUpParent = scene.canvas;
        scene.parallelCom.loader = scene.loader;
        scene.parallelCom.blocker = scene.blocker;

        scene.webManager = scene.blocker.AddComponent<WebManager>();
        scene.webManager.popUpPrefab = scene.popUpPrefab;
        scene.webManager.popUpParent = scene.canvas;
        scene.webManager.inputSubject = scene.add("InputSubject").AddComponent<InputField>();
        scene.webManager.inputEmail = scene.add("InputEmail").AddComponent<InputField>();
        scene.webManager.conexionXploit = scene.xploit;
        scene.webManager.smtpHost = "localhost";

        GameObject label = scene.add("ToggleLabel");
        label.AddComponent<Text>();
        scene.toggle = label.AddComponent<ToggleTextChanger>();
        scene.toggle.onText = "ON";
        scene.toggle.offText = "OFF";

        // From here on, Instantiate, Destroy and FindWithTag work on this scene's list.
        GameObject.scene = scene.objects;
        // Application.Quit raises this event: every object gets OnApplicationQuit, and quit then
        // stops the loop in Main after the next show.
        Application.quitting += () =>
        {
            scene.send("OnApplicationQuit");
            scene.quit = true;
        };
        return scene;
    }

    GameObject add(string name)
    {
        GameObject created = new GameObject(name);
        objects.Add(created);
        return created;
    }

    public void send(string message)
    {
        // Handlers can create or destroy pop-ups, which changes objects; enumerating a snapshot
        // avoids the exception a changed List raises mid-foreach.
        foreach (GameObject target in objects.ToArray())
        {
            target.SendMessage(message);
        }
    }

    public PopUpGenerator popUp()
    {
        // Gives the first active object tagged PopUp, or null when none is up, in which case ok
        // and close do nothing.
        return GameObject.FindWithTag("PopUp")?.GetComponent<PopUpGenerator>();
    }

    public void command(string line)
    {
        // Runs of spaces are dropped, so "  write   165" gives ["write", "165"]; an empty line
        // gives no words, and "" falls to the default case.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string name = words.Length > 0 ? words[0] : "";
        // Only the four main-window commands are refused; ok, close, request, contact and quit
        // still run while the blocker is up.
        if (blocker.activeSelf && Array.IndexOf(new[] { "async", "sync", "reset", "write" }, name) >= 0)
        {
            Console.WriteLine("refused: the blocker covers the main window");
            return;
        }
        switch (name)
        {
            case "async":
                mainWindow.asynchronousBitBangModeButton();
                break;
            case "sync":
                mainWindow.synchronousBitBangModebutton();
                break;
            case "reset":
                mainWindow.resetModeButton();
                break;
            case "write":
                // Only the second word is used, so "write 1 2" types just "1".
                parallelCom.inputConsole.text = words.Length > 1 ? words[1] : "";
                parallelCom.testWrite();
                break;
            case "ok":
                popUp()?.closePopUp();
                break;
            case "close":
                popUp()?.closeApp();
                break;
            case "request":
                webManager.inputSubject.text = words.Length > 1 ? words[1] : "";
                webManager.inputEmail.text = words.Length > 2 ? words[2] : "";
                webManager.sendRequestButton();
                break;
            case "contact":
                webManager.contactUS();
                break;
            case "quit":
                mainWindow.closeApp();
                break;
            default:
                Console.WriteLine("unknown command");
                break;
        }
    }

    public void show()
    {
        // Width and height are whatever SetResolution last set, not the display size passed to
        // Main.
        Console.WriteLine("== window " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full screen" : " windowed")
            + ", loader " + (loader.activeSelf ? "up" : "down") + ", blocker " + (blocker.activeSelf ? "up" : "down"));
        Console.WriteLine("== console: " + mainWindow.consoleApplication.text?.Replace("\r\n", " "));
        Console.WriteLine("== pop-up: " + (popUp() == null ? "none" : popUp().message.text.Replace("\r\n", " ")));
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // The argument has the form WIDTHxHEIGHT, so "2560x1440" gives width 2560 and height 1440.
        string[] display = (args.Length > 0 ? args[0] : "1920x1080").Split('x');
        Screen.currentResolution = new Resolution { width = int.Parse(display[0]), height = int.Parse(display[1]) };
        Scene scene = Scene.build();
        // Every object gets Awake before any gets Start, and the state is shown after each phase.
        scene.send("Awake");
        scene.show();
        scene.send("Start");
        scene.show();
        while (!scene.quit)
        {
            // End of input counts as quit, so piped input ends the loop.
            string line = Console.ReadLine() ?? "quit";
            try
            {
                scene.command(line);
            }
            catch (Exception ex)
            {
                // The player logs a script's exception and goes on.
                Console.WriteLine(ex);
            }
            // The state is shown after every line, including one that threw.
            scene.show();
        }
    }
}
