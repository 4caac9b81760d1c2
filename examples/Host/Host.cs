// The short host: does Unity's part for a loader. It creates the objects the first scene would hold
// (inactive, fields set, then activated), steps frames until the game's Main starts or a time-out,
// and prints the tips the loader showed. Usage: Host [GameLoader|StartAndroid|miniLoader] [seconds]
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

static class Host
{
    static int Main(string[] args)
    {
        string loader = args.Length > 0 ? args[0] : "GameLoader";
        // With no second argument, miniLoader gets a one-second budget and the other loaders get
        // thirty seconds; the budget is measured in wall-clock time.
        double seconds = args.Length > 1 ? double.Parse(args[1]) : (loader == "miniLoader" ? 1 : 30);
        bool mainStarted = false;
        // The Main stub logs "Main started on ..." from its Start, and this handler sees it; the
        // |= keeps the flag true once it is set.
        Application.logMessageReceived += (text, stack, type) => mainStarted |= text.StartsWith("Main started");

        GameObject uiRoot = new GameObject("UI Root");
        uiRoot.SetActive(false);
        Camera camera = uiRoot.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 1f;
        uiRoot.AddComponent<UICamera>();
        uiRoot.SetActive(true);

        GameObject go = new GameObject(loader);
        // The object stays inactive while its component is added and its fields are set, so the
        // component's Awake runs only at SetActive(true) and already sees rootUICamera.
        go.SetActive(false);
        switch (loader)
        {
            case "GameLoader":
                go.AddComponent<GameLoader>().rootUICamera = uiRoot;
                break;
            case "StartAndroid":
                go.AddComponent<StartAndroid>();
                break;
            case "miniLoader":
                go.AddComponent<miniLoader>();
                break;
            default:
                Console.Error.WriteLine("usage: Host [GameLoader|StartAndroid|miniLoader] [seconds]");
                return 2;
        }
        go.SetActive(true);

        string shown = null;
        Stopwatch clock = Stopwatch.StartNew();
        // Each pass steps the engine by 1/30 s of game time.
        while (!mainStarted && clock.Elapsed.TotalSeconds < seconds)
        {
            Engine.Step(1f / 30f);
            // The loading view can be null until the loader creates it, so a frame can have no
            // tip. Only a tip that differs from the last one printed is written, with its newlines
            // joined into one line.
            LoadingWindowData view = GlobeBriage.GetInst().loadingData;
            string tip = view != null && view.tips != null ? view.tips.text : null;
            if (tip != null && tip != shown)
            {
                shown = tip;
                Console.WriteLine("[tips] " + tip.Replace("\n", " / "));
            }
            Thread.Sleep(5);
        }
        // For miniLoader, the result is its splash size, and it exits 0 whether or not Main
        // started.
        if (loader == "miniLoader")
        {
            Texture logo = go.GetComponent<miniLoader>().logo;
            Console.WriteLine("[miniLoader] splash " + logo.width + "x" + logo.height + " centred on a " + Screen.width + "x" + Screen.height + " screen");
            Engine.Reset();
            return 0;
        }
        // The exit code is 0 when Main started, 1 on time-out, and 2 (above) for an unknown
        // loader.
        Engine.Reset();
        Console.WriteLine(mainStarted ? "Main started: the boot is done." : "Timed out before Main started.");
        return mainStarted ? 0 : 1;
    }
}
