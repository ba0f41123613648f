/*
 * Describes one Bluetooth characteristic by name, UUID, service name and three capability flags.
 * Every property setter goes through the base class's SetProperty, so change notification works
 * the same way for all six properties.
 */
using Pelranix.Components.Extensions.Classes;
using System;

namespace Bravelio.Applications.Zalridex.Models
{
    public class DeviceCharacteristic : BaseNotifyPropertyChanged
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        private Guid uuid;

        public Guid Uuid
        {
            get { return uuid; }
            set { SetProperty(ref uuid, value); }
        }

        private string serviceName;

        public string ServiceName
        {
            get { return serviceName; }
            set { SetProperty(ref serviceName, value); }
        }

        private bool canRead;

        public bool CanRead
        {
            get { return canRead; }
            set { SetProperty(ref canRead, value); }
        }

        private bool canUpdate;

        public bool CanUpdate
        {
            get { return canUpdate; }
            set { SetProperty(ref canUpdate, value); }
        }

        private bool canWrite;

        public bool CanWrite
        {
            get { return canWrite; }
            set { SetProperty(ref canWrite, value); }
        }
    }
}
