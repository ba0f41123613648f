/*
 * A plain class holding four settable string properties and no logic.
 */
using System;

namespace Zalridex.Data {
    public class DummyClass {
        public String Thies1 { get; set; }
        public String Thies2 { get; set; }
        public String Thies3 { get; set; }
        public String Thies4 { get; set; }
    }
}
