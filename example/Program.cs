using System;

/// <summary>
/// Reads typed commands, one a line, until the input ends (see README.md).
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output = Host.Run(line);
            if (output != null)
                Console.Write(output);
        }
    }
}
