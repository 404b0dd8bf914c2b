// The host program: does the Unity player's part for the game's scripts.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("[Player] started");
        return 0;
    }
}
