// Stand-in for the install/event tracking SDK that EmbeddedMATPluginCore.cs calls. Every call is
// accepted and does nothing.
namespace MATSDK
{
    public class MATItem
    {
        public string name;
        public double? unitPrice, revenue;
        public int? quantity;
    }

    public class MATEvent
    {
        public string name, receipt, contentId, currencyCode;
        public int? id, level, quantity;
        public double? revenue, rating;
        public MATItem[] eventItems;
        public MATEvent(string name) { this.name = name; }
    }

    public static class MATBinding
    {
        public static void Init(string advertiserId, string conversionKey) { }
        public static void SetDebugMode(bool debug) { }
        public static void MeasureSession() { }
        public static void MeasureEvent(string eventName) { }
        public static void MeasureEvent(MATEvent matEvent) { }
    }
}
