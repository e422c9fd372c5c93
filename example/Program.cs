// The start: does the host's (Unity's) part and runs the game on the stand-ins.
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
