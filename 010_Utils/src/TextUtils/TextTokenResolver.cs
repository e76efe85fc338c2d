/*
 * Base for objects that hold a source string and its token-substituted result. Subclasses call
 * CallStringEvent to notify onProcessedStringChanged subscribers, and nothing is raised when there
 * are none.
 */
namespace TextUtils {
    public abstract class TextTokenResolver {
        public abstract string GetProcessedString();
        public abstract string GetOriginalString();

        public delegate void ProcessedStringChanged(string newProcessedValue);
        public event ProcessedStringChanged onProcessedStringChanged;
        protected void CallStringEvent(string newValue) {
            if (onProcessedStringChanged != null)
                onProcessedStringChanged(newValue);
        }
    }
}
