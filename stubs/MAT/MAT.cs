// Stand-in for the install/event tracking SDK that EmbeddedMATPluginCore.cs calls. Every call is
// accepted; what is measured is logged in one line and goes nowhere.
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
        public static void MeasureSession() { UnityEngine.Debug.Log("MAT: session measured"); }
        public static void MeasureEvent(string eventName) { UnityEngine.Debug.Log("MAT: event " + eventName); }
        public static void MeasureEvent(MATEvent matEvent) { UnityEngine.Debug.Log("MAT: event " + matEvent.name + ", revenue " + matEvent.revenue + " " + matEvent.currencyCode); }
    }
}
