/*
 * An observable collection of characteristics that also carries a long and a short name for the
 * group.
 */
using System.Collections.ObjectModel;

namespace Bravelio.Applications.Zalridex.Models
{
    public class GroupedCharacteristics : ObservableCollection<DeviceCharacteristic>
    {
        public string LongName { get; set; }
        public string ShortName { get; set; }
    }
}
