using System.Runtime.InteropServices;

namespace MacPlatformBindings.CoreFoundation
{
    /// <summary>
    /// Managed wrapper for a mutable CFDictionary using standard CoreFoundation callbacks.
    /// </summary>
    public sealed class CFDictionary : IDisposable
    {
        /// <summary>
        /// Loaded by absolute framework path, so it never depends on the library search order.
        /// </summary>
        private const string CFLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

        nint _handle;
        public nint Handle => _handle;

        /// <summary>
        /// These hold the addresses of the exported callback structs, which is the pointer form
        /// CFDictionaryCreateMutable expects.
        /// </summary>
        static nint _keyCallBacks;
        static nint _valueCallBacks;

        #region P/Invoke

        [DllImport(CFLibrary, ExactSpelling = true)]
        static extern nint CFDictionaryCreateMutable(nint allocator, nint capacity, nint keyCallBacks, nint valueCallBacks);

        [DllImport(CFLibrary, ExactSpelling = true)]
        static extern void CFDictionarySetValue(nint theDict, nint key, nint value);

        [DllImport(CFLibrary, ExactSpelling = true)]
        static extern nint CFDictionaryGetValue(nint theDict, nint key);

        [DllImport(CFLibrary, ExactSpelling = true)]
        static extern nint CFDictionaryGetCount(nint theDict);

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a mutable CFDictionary with CFType keys and CFType values.
        /// </summary>
        public CFDictionary()
        {
            EnsureCallBacks();
            // A zero allocator selects the default allocator; capacity 0 means the dictionary has
            // no size limit.
            _handle = CFDictionaryCreateMutable(IntPtr.Zero, 0, _keyCallBacks, _valueCallBacks);
        }

        /// <summary>
        /// Wraps an existing CFDictionaryRef.
        /// </summary>
        /// <param name="handle">The CFDictionaryRef pointer.</param>
        /// <param name="owns">If true, this wrapper will release the dictionary on Dispose. If false, the wrapper adds a retain count before taking over the release.</param>
        public CFDictionary(nint handle, bool owns = false)
        {
            _handle = handle;
            // Retaining a borrowed handle gives the wrapper its own count, so the single release
            // in Dispose balances in both cases.
            if (!owns && handle != IntPtr.Zero)
                CFObject.CFRetain(_handle);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets a key/value pair in the dictionary.
        /// </summary>
        public void SetValue(nint key, nint value)
        {
            CFDictionarySetValue(_handle, key, value);
        }

        /// <summary>
        /// Gets a value by key.
        /// </summary>
        public nint GetValue(nint key)
        {
            // Returns zero when the key is absent; the value is not retained for the caller.
            return CFDictionaryGetValue(_handle, key);
        }

        /// <summary>
        /// Returns the number of key/value pairs in the dictionary.
        /// </summary>
        public int Count => (int)CFDictionaryGetCount(_handle);

        // Ensure shared CoreFoundation dictionary callbacks are loaded once
        private static void EnsureCallBacks()
        {
            // _keyCallBacks is the flag tested here, which is why it is assigned after
            // _valueCallBacks below.
            if (_keyCallBacks != IntPtr.Zero)
                return;

            nint cfLib = NativeLibrary.Load(CFLibrary);
            // GetExport yields the symbol's address, i.e. a pointer to the struct, not its
            // contents.
            _valueCallBacks = NativeLibrary.GetExport(cfLib, "kCFTypeDictionaryValueCallBacks");
            _keyCallBacks = NativeLibrary.GetExport(cfLib, "kCFTypeDictionaryKeyCallBacks");
        }

        #endregion

        #region Disposal

        ~CFDictionary() => Dispose(false);

        /// <summary>
        /// Releases the native CFDictionary held by this wrapper.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        void Dispose(bool disposing)
        {
            // Zeroing afterwards makes a second Dispose, or the finalizer after Dispose, a no-op.
            if (_handle != IntPtr.Zero)
            {
                // The wrapper always holds one retain count; release it once.
                CFObject.CFRelease(_handle);
                _handle = IntPtr.Zero;
            }
        }

        #endregion
    }
}
