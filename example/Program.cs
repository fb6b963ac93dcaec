using System;

/// <summary>
/// The start, in the engine's place: builds the scene, then takes the game's events from standard
/// input, one command a line, and prints what the screen shows after each. The end of input quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var scene = new Scene();
        Console.WriteLine(scene.Screen());
        while (true)
        {
            try
            {
                if (!scene.Run(Console.ReadLine() ?? "quit")) return;
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(Scene.Commands);
            }
            Console.WriteLine(scene.Screen());
        }
    }
}
