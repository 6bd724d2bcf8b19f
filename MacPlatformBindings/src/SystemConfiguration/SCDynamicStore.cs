using System;
using System.Runtime.InteropServices;
using MacPlatformBindings.CoreFoundation;

namespace MacPlatformBindings.SystemConfiguration;

/// <summary>
/// Raises Changed when network state keys change. The event fires on the main thread and only while
/// the main run loop is running.
/// </summary>
public class SCDynamicStore : IDisposable
{
	private IntPtr _store;
	private IntPtr _runLoopSource;
	private SCDynamicStoreCallBack? _callback;
	private bool _disposed;
	
	// Pre-created CFStrings for key patterns
	private CFString? _name;
	private CFString? _domainState;
	private CFString? _anyRegex;
	private CFString? _entityIPv4;
	private CFString? _entityIPv6;
	private CFString? _entityLink;
	private CFString? _entityInterface;
	private CFString? _entityDNS;
	private CFString? _entityProxies;

	// Event for notifications
	public event EventHandler? Changed;

	public SCDynamicStore(string name)
	{
		// Create a reusable CFString for the store name
		_name = new CFString(name);
		
		// Create reusable CFStrings for patterns
		_domainState = new CFString("State:");
		// This regex matches exactly one key segment, so it accepts any service ID but nothing
		// containing a further slash.
		_anyRegex = new CFString("[^/]+");
		_entityIPv4 = new CFString("IPv4");
		_entityIPv6 = new CFString("IPv6");
		_entityLink = new CFString("Link");
		_entityInterface = new CFString("Interface");
		_entityDNS = new CFString("DNS");
		_entityProxies = new CFString("Proxies");

		// This field keeps the callback alive for as long as the store can call it. The instance
		// is reached through the closure, so context.info stays zero.
		_callback = OnStoreChanged;
		var callbackPtr = Marshal.GetFunctionPointerForDelegate(_callback);
		
		// version must be 0. With info null, the retain and release slots are unused.
		var context = new SCDynamicStoreContext
		{
			Version = 0,
			Info = IntPtr.Zero,
			Retain = IntPtr.Zero,
			Release = IntPtr.Zero,
			CopyDescription = IntPtr.Zero
		};

		_store = SCDynamicStoreNative.SCDynamicStoreCreate(
			IntPtr.Zero,
			_name.Handle,
			callbackPtr,
			ref context);

		if (_store == IntPtr.Zero)
			throw new InvalidOperationException("Failed to create SCDynamicStore");

		SetupNotificationPatterns();
		AddToRunLoop();
	}

	/// <summary>
	/// Each pattern reads like "State:/Network/Service/[^/]+/IPv4" and matches that entity for
	/// every network service.
	/// </summary>
	private void SetupNotificationPatterns()
	{
		// Create the 6 key patterns we need to watch
		var patterns = new[]
		{
		    SCDynamicStoreNative.SCDynamicStoreKeyCreateNetworkServiceEntity(IntPtr.Zero, _domainState!.Handle, _anyRegex!.Handle, _entityIPv4!.Handle),
		    SCDynamicStoreNative.SCDynamicStoreKeyCreateNetworkServiceEntity(IntPtr.Zero, _domainState!.Handle, _anyRegex!.Handle, _entityIPv6!.Handle),
		    SCDynamicStoreNative.SCDynamicStoreKeyCreateNetworkServiceEntity(IntPtr.Zero, _domainState!.Handle, _anyRegex!.Handle, _entityLink!.Handle),
		    SCDynamicStoreNative.SCDynamicStoreKeyCreateNetworkServiceEntity(IntPtr.Zero, _domainState!.Handle, _anyRegex!.Handle, _entityInterface!.Handle),
		    SCDynamicStoreNative.SCDynamicStoreKeyCreateNetworkServiceEntity(IntPtr.Zero, _domainState!.Handle, _anyRegex!.Handle, _entityDNS!.Handle),
		    SCDynamicStoreNative.SCDynamicStoreKeyCreateNetworkServiceEntity(IntPtr.Zero, _domainState!.Handle, _anyRegex!.Handle, _entityProxies!.Handle)
		};

		// Create a CFArray from the patterns
		using var cfPatterns = CFArray.Create(patterns);
		
		// Tell SCDynamicStore to notify us about changes to these keys
		if (!SCDynamicStoreNative.SCDynamicStoreSetNotificationKeys(
		        _store,
		        IntPtr.Zero,  // specific keys (NULL = use patterns)
		        cfPatterns.Handle))  // our patterns
		{
			throw new InvalidOperationException("Failed to set notification keys");
		}

		// Release our strings (CFArray retains them)
		foreach (var p in patterns)
		{
			if (p != IntPtr.Zero)
				CFObject.CFRelease(p);
		}
	}

	/// <summary>
	/// Attaches to the main run loop in common modes, so changes are still reported while the loop
	/// runs in tracking modes.
	/// </summary>
	private void AddToRunLoop()
	{
		// Order 0 is the default priority among sources on the same run loop.
		_runLoopSource = SCDynamicStoreNative.SCDynamicStoreCreateRunLoopSource(
			IntPtr.Zero,  // allocator
			_store,
			0);  // order (priority)

		if (_runLoopSource == IntPtr.Zero)
			throw new InvalidOperationException("Failed to create run loop source");

		// Add to main run loop
		CFRunLoopNative.CFRunLoopAddSource(
			CFRunLoopNative.CFRunLoopGetMain(),
			_runLoopSource,
			CFRunLoopNative.CommonModes);
	}

	// Native callback when network changes
	private void OnStoreChanged(IntPtr store, IntPtr changedKeys, IntPtr info)
	{
		// Fire the event
		Changed?.Invoke(this, EventArgs.Empty);
	}

	public void Dispose()
	{
		if (_disposed)
			return;

		// This is set first, so a second call returns early.
		_disposed = true;

		// Clean up run loop source
		if (_runLoopSource != IntPtr.Zero)
		{
			// The source is removed from the run loop before anything is released, so no callback
			// can arrive for a released store.
			CFRunLoopNative.CFRunLoopRemoveSource(
				CFRunLoopNative.CFRunLoopGetMain(),
				_runLoopSource,
				CFRunLoopNative.CommonModes);
			CFObject.CFRelease(_runLoopSource);
			_runLoopSource = IntPtr.Zero;
		}

		// Clean up store
		if (_store != IntPtr.Zero)
		{
			CFObject.CFRelease(_store);
			_store = IntPtr.Zero;
		}

		// Clean up strings
		_name?.Dispose();
		_domainState?.Dispose();
		_anyRegex?.Dispose();
		_entityIPv4?.Dispose();
		_entityIPv6?.Dispose();
		_entityLink?.Dispose();
		_entityInterface?.Dispose();
		_entityDNS?.Dispose();
		_entityProxies?.Dispose();

		// Clean up callback
		_callback = null;
		
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Runs the same cleanup if Dispose was never called.
	/// </summary>
	~SCDynamicStore() => Dispose();
}
