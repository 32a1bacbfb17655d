using System;
using UnityEngine;

/// <summary>Starts the game in the Menu scene and reads typed commands until quit.</summary>
public static class Program
{
    public static void Main()
    {
        Host host = new Host(Host.DataPath);
        host.Start();
        Console.WriteLine(Host.Help);
        string line;
        while (!Player.quit && (line = Console.ReadLine()) != null)
        {
            host.Run(line);
        }
    }
}
