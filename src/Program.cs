using System;
using UnityEngine;

/// <summary>
/// The start: loads the game's scene and plays it on the console, which stands for the screen and
/// the touches (see README.md).
/// </summary>
public static class Program
{
    public static void Main()
    {
        MainScene.Load();
        new ConsolePlayer(Console.In, Console.Out).Run();
    }
}
