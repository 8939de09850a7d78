/*
 * Turns text commands into the clicks and button presses that the garden's scripts respond to, and
 * runs the scene's frames in real time. Main builds the garden and reads standard input on a
 * background thread into a blocking queue. Each pass of its loop runs one frame and then at most
 * one command. A wait command holds later commands back for its seconds while frames keep running.
 * The loop ends once input has closed and been emptied and the last wait has passed.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>The player's commands, each what a mouse click or a UI button does.</summary>
public partial class Garden
{
    /// <summary>Carries out one command line; gives the seconds to wait before the next one.</summary>
    public float Do(string line)
    {
        // Repeated spaces count as one, so a blank line has no words and does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string Argument(int i) => i < words.Length ? words[i] : throw new FormatException("an argument is missing");
        // Parsing with the invariant culture reads "0.5" the same way in any locale.
        float Number(int i) => float.Parse(Argument(i), CultureInfo.InvariantCulture);
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "": break;
                case "wait": return Number(1);
                // The press is seen by the next frame's scripts, because Main calls Do after
                // Engine.Frame.
                case "click": Engine.Click(Number(1), Number(2)); break;
                case "slot": Slot(Argument(1)).selectPropertySlot(); break;
                case "edit": ui.clickEditButton(Slot(Argument(1))); break;
                case "next": editPanel.nextPlant(); break;
                case "previous": editPanel.previousPlant(); break;
                case "color1": ColorButton(0, Argument(1)).OnClick(); break;
                case "color2": ColorButton(1, Argument(1)).OnClick(); break;
                case "erase": ui.clickEraseButton(); break;
                case "mode": manager.toggleModeButton(); break;
                case "bubbles": dispenser.toggleBubbles(); break;
                case "fps": settings.swapFpsLimit(); break;
                case "save": ui.SaveProperties(); ui.SavePlants(); break;
                case "load": ui.LoadProperties(); ui.LoadPlants(); break;
                case "show": Engine.Render(Console.Out); break;
                default: Console.Error.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            // Any failure, such as a missing argument or an unknown slot or colour, is printed
            // with its line and skips the command. The wait that follows is then 0.
            Console.Error.WriteLine($"{line}: {e.Message}");
        }
        return 0;
    }

    HotbarSlot Slot(string number)
    {
        int i = int.Parse(number, CultureInfo.InvariantCulture);
        // Only 0 to 4 are slots; a word that is not a number fails in int.Parse.
        return i >= 0 && i < slots.Length ? slots[i] : throw new FormatException("there is no slot " + number);
    }

    ColorButton ColorButton(int canvas, string colour) =>
        colorButtons[canvas].Find(b => b.material.name.Equals(colour, StringComparison.OrdinalIgnoreCase))
        ?? throw new FormatException("there is no colour " + colour);

    /// <summary>Runs frames in real time, carrying out a command from standard input between two frames.</summary>
    static void Main()
    {
        Garden garden = Build();
        var input = new BlockingCollection<string>();
        new Thread(() =>
        {
            // Reads until input ends, then closes the queue so that the main loop can finish.
            for (string line; (line = Console.ReadLine()) != null;) input.Add(line);
            input.CompleteAdding();
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double busyUntil = 0;
        while (!input.IsCompleted || clock.Elapsed.TotalSeconds < busyUntil)
        {
            double frameStart = clock.Elapsed.TotalSeconds;
            Engine.Frame();
            // A command is taken only when the frame began after the last wait ran out, and never
            // more than one per frame.
            if (frameStart >= busyUntil && input.TryTake(out string line)) busyUntil = clock.Elapsed.TotalSeconds + garden.Do(line);
            // The time left in the frame comes from the target rate. A target of 60 leaves about
            // 16.7 ms less the frame's work, and the -1 that Engine.Reset sets counts as 1, giving
            // one frame a second.
            double rest = 1.0 / Math.Max(Application.targetFrameRate, 1) - (clock.Elapsed.TotalSeconds - frameStart);
            if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
        }
    }
}
