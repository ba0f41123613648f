// Example of Pelranix.Components.Extensions: trace file, string compression, CSV split,
// HTML mail and folder copy on the input given on the command line.
using Pelranix.Components.Extensions.Classes;
using Pelranix.Components.Extensions.Helpers;
using Pelranix.Components.Extensions.Io;
using Pelranix.Components.Extensions.Settings;
using Pelranix.Components.Extensions.Tracing;

// Fewer than four arguments end the run with exit code 1 after the usage line.
if (args.Length < 4)
{
	Console.WriteLine("usage: <text> <csv line> <source folder> <target folder>");
	return 1;
}
string text = args[0], csvLine = args[1], source = args[2], target = args[3];

Directories.ApplicationName = "ExtensionsExample";
string traceFile = TraceX.AddTraceFile();
TraceX.WriteImportant(text, "Example", "from the command line");
// The file is read only after its listeners are removed, so no later trace entry lands in it.
TraceX.RemoveTraceFileListeners();
Console.WriteLine("Trace file: " + traceFile);
Console.WriteLine("  last line: " + File.ReadAllLines(traceFile).Last());

string zipped = CompressString.ZipAsBase64String(text);
Console.WriteLine("Compressed (GZip, Base64): " + zipped);
// Unzipping the printed Base64 text gives the string shown here, to compare with the first
// argument.
Console.WriteLine("Restored: " + CompressString.UnzipBase64String(zipped));

string[] values = CsvImport.GetCsvValues(csvLine, 1);
// Brackets around each value keep empty or space-padded fields visible.
Console.WriteLine($"CSV values ({values.Length}): " + string.Join(" ", values.Select(v => "[" + v + "]")));

var mail = HtmlEmailGenerator.CreateDefaultEmailHeader();
var body = HtmlEmailGenerator.AddBody(mail);
HtmlEmailGenerator.AddParagraph(body, text);
var table = HtmlEmailGenerator.AddTable(body);
// One header column per CSV value (Spalte 1, Spalte 2 and so on), each paired with 80; three
// values give three columns over the one data row.
HtmlEmailGenerator.AddTableHeaderRow(table, values.Select((v, i) => Tuple.Create("Spalte " + (i + 1), 80)).ToArray());
HtmlEmailGenerator.AddTableRow(table, values);
Console.WriteLine("HTML mail: " + mail.OuterXml);

CopyFiles.Copy(source, target, true, false);
if (!Directory.Exists(target))
{
	// Copy does nothing when the source folder is missing
	Console.WriteLine("Folder not copied: no folder " + source);
	return 1;
}
Console.WriteLine($"Folder copied: {source} -> {target}");
// Files from all subfolders are listed sorted and relative to the target, so the output keeps the
// folder layout.
foreach (string file in Directory.GetFiles(target, "*", SearchOption.AllDirectories).Order())
{
	Console.WriteLine("  " + Path.GetRelativePath(target, file));
}
return 0;
