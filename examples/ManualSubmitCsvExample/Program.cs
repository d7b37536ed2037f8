// Example: reads the manual-submit CSV file named on the command line, parses it with
// ManualSubmitCsv.Parse (default epoch from the second argument) and prints each row and each per-line error.
using li.zalronex.common;

if (args.Length < 2 || !int.TryParse(args[1], out var defaultEpoch))
{
    Console.Error.WriteLine("usage: dotnet run --project examples/ManualSubmitCsvExample -- <file.csv> <default epoch>");
    return 1;
}

var result = ManualSubmitCsv.Parse(File.ReadAllText(args[0]), defaultEpoch);
foreach (var row in result.Rows)
    Console.WriteLine(row);
foreach (var error in result.Errors)
    Console.WriteLine($"line {error.LineNumber}: {error.Message}");
return 0;
