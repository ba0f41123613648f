/*
 * Checks that setting a device's nominal heating temperature clamps the value to 20..120. It uses
 * a small subclass whose overrides return fixed results without doing anything.
 */
using Bravelio.Applications.Zalridex.Data.Models;
using Xunit;

namespace Zalridex.Tests.Data
{
    public class ZalridexDeviceTests
    {
        /// <summary>
        /// The overrides return zero, false or completed tasks, so only the base class's property
        /// logic is exercised.
        /// </summary>
        private class Device : ZalridexDevice
        {
            public override Task<double> ChangeNominalBeefTemperatur(double changeTemperature) => Task.FromResult(0.0);
            public override Task<double> ChangeNominalHeatingTemperatur(double changeTemperature) => Task.FromResult(0.0);
            public override Task SetNominalHeatingTemperature(double temperature) => Task.CompletedTask;
            public override Task<bool> ToggleSwitchOnOff() => Task.FromResult(false);
            public override Task SetSwitchedOn(bool switchedOn) => Task.CompletedTask;
        }

        [Fact]
        public void TemperatureNominal_IsClampedTo20To120()
        {
            var device = new Device();

            // 150 becomes the upper bound 120, 5 becomes the lower bound 20, and 77 inside the
            // range passes unchanged.
            device.TemperatureNominal = 150;
            Assert.Equal(120, device.TemperatureNominal);
            device.TemperatureNominal = 5;
            Assert.Equal(20, device.TemperatureNominal);
            device.TemperatureNominal = 77;
            Assert.Equal(77, device.TemperatureNominal);
        }
    }
}
