/*
 * Pairs a device with its list position, so the device and its position can be handed on as one
 * object.
 */
namespace Bravelio.Applications.Zalridex.Data.Models {
    public class IndexHelper {
        public int Index { get; set; }
        public int IndexInList { get; set; }
        public string Name { get; set; }
        public ZalridexDevice Bd { get; set; }

        public IndexHelper(ZalridexDevice bd, int index, int indexInList) {
            Bd = bd;
            Index = index;
            IndexInList = indexInList;
        }
    }
}
