namespace Migration.Core;

/// <summary>
/// Each line goes to Console.Out as it stands at that moment (the run step points it at its text
/// box) and is appended to this start's file in the logs folder beside the program.
/// </summary>
public static class Log
{
    private static readonly object WriteLock = new();

    public static string FilePath { get; } = Path.Combine(AppContext.BaseDirectory, "logs", $"migration-{DateTime.Now:yyyyMMdd-HHmmss}.log");

    public static void Info(string message)
    {
        Write("INFO", message);
    }

    public static void Error(string message)
    {
        Write("ERROR", message);
    }

    private static void Write(string level, string message)
    {
        var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {message}";
        lock (WriteLock)
        {
            Console.Out.WriteLine(line);
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
            File.AppendAllText(FilePath, line + Environment.NewLine);
        }
    }
}
