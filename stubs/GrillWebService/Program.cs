// Stands in for the grill web service that WebDemoConnector (001, Code/WebApi) calls: the GET endpoints under
// api/zalridex/ with JSON in the shapes the app reads. State is kept in memory, seeded from devices.json beside
// the program or from the file given by --devices <file>. Start: dotnet run --project stubs/GrillWebService -- --urls http://127.0.0.1:5080
// setvisible?serialnumber=&visible= and removedevice?serialnumber= change a device while it runs.
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
// PascalCase names, as the [DataMember] properties of ZalridexDevice.
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();

string seed = builder.Configuration["devices"] ?? Path.Combine(AppContext.BaseDirectory, "devices.json");
var devices = JsonSerializer.Deserialize<List<Device>>(File.ReadAllText(seed)).ToDictionary(d => d.SerialNumber);
Console.WriteLine($"{devices.Count} devices from {Path.GetFullPath(seed)}");

// Runs f on the device under the lock; an unknown serial number gives 404.
IResult With(string serialnumber, Func<Device, object> f)
{
	lock (devices)
		return devices.TryGetValue(serialnumber ?? "", out var d) ? Results.Json(f(d)) : Results.NotFound();
}

var api = app.MapGroup("api/zalridex");
// All serial numbers, invisible ones too: the app reads IsVisible from getdevice and drops those itself.
api.MapGet("getserialnumbers", () => { lock (devices) return devices.Keys.ToArray(); });
api.MapGet("getdevice", (string serialnumber) => With(serialnumber, d => d));
api.MapGet("settemperatur", (string serialnumber, double temperature) => With(serialnumber, d => d.SetNominal(temperature)));
api.MapGet("changetemperatur", (string serialnumber, double changetemperature) => With(serialnumber, d => d.SetNominal(d.TemperatureNominal + changetemperature)));
api.MapGet("setswitchedon", (string serialnumber, bool switchedon) => With(serialnumber, d => d.SwitchedOn = switchedon));
api.MapGet("toggleswitchedon", (string serialnumber) => With(serialnumber, d => d.SwitchedOn = !d.SwitchedOn));
api.MapGet("getswitchedon", (string serialnumber) => With(serialnumber, d => d.SwitchedOn));
api.MapGet("setvisible", (string serialnumber, bool visible) => With(serialnumber, d => d.IsVisible = visible));
api.MapGet("removedevice", (string serialnumber) => With(serialnumber, d => devices.Remove(d.SerialNumber)));
app.Run();

// The [DataMember] properties of ZalridexDevice; the range comes before the nominal, because the app clamps
// the nominal to the range it holds when the nominal is read.
class Device
{
	public string SerialNumber { get; set; }
	public string CustomName { get; set; }
	public string CustomLocation { get; set; }
	public string DeviceType { get; set; }
	public double TemperatureMinimum { get; set; }
	public double TemperatureMaximum { get; set; }
	public double TemperatureNominal { get; set; }
	public double TemperatureCurrent { get; set; }
	public double TemperatureBeef { get; set; }
	public bool BeefSensorExists { get; set; }
	public double TemperatureEnvironment { get; set; }
	public bool SwitchedOn { get; set; }
	public bool IsHeatingOn { get; set; }
	public bool IsVisible { get; set; }

	// Kept within TemperatureMinimum..TemperatureMaximum, as the app's device model does.
	public double SetNominal(double t) => TemperatureNominal = Math.Clamp(t, TemperatureMinimum, TemperatureMaximum);
}
