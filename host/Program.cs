using System;

// The start: plays Unity's part. Filled in as the engine stand-in lands.
public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("host: engine stand-in not in place yet");
        return 0;
    }
}
