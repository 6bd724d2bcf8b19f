namespace MacPlatformBindings.ObjectiveC
{
    /// <summary>
    /// Represents an Objective-C exception with detailed information
    /// </summary>
    public class ObjCException : Exception
    {
        /// <summary>
        /// The Objective-C exception name (e.g., "NSInvalidArgumentException")
        /// </summary>
        public string ExceptionName { get; }
        
        /// <summary>
        /// The Objective-C exception reason/description
        /// </summary>
        public string ExceptionReason { get; }
        
        /// <summary>
        /// The obj-c call stack at the time of the exception
        /// </summary>
        public string ObjCCallStack { get; }
        
        public ObjCException(string name, string reason, string callStack) 
            : base(FormatMessage(name, reason))
        {
            ExceptionName = name ?? "Unknown";
            ExceptionReason = reason ?? "No reason provided";
            ObjCCallStack = callStack ?? string.Empty;
        }
        
        private static string FormatMessage(string name, string reason)
        {
            if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(reason))
                return "An Objective-C exception occurred";
            
            if (string.IsNullOrEmpty(name))
                return reason;
            
            if (string.IsNullOrEmpty(reason))
                return $"Objective-C exception: {name}";
            
            return $"{name}: {reason}";
        }
        
        public override string ToString()
        {
            var result = base.ToString();
            if (!string.IsNullOrEmpty(ObjCCallStack))
            {
                result += $"\n" + "ObjC Call Stack:" + $"\n" + $"{ObjCCallStack}";
            }
            return result;
        }
    }
}
