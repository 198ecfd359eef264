// The host's start: loads MenuScene, then reads one command a line until end of input or quit.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameHost.Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            GameHost.Execute(line);
    }
}
