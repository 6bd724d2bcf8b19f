/*
 * Wraps a macOS Security framework authorization reference and uses it to launch tools with
 * elevated rights through AuthorizationExecuteWithPrivileges. Create makes the reference, and
 * CreateWithEnvironment adds a prompt when one is given. The ExecuteWithPrivileges overloads pass
 * the reference with a NUL-terminated argument array, and WaitForCompletion reaps the child
 * through libc wait. ExecuteWithPrivilegesAndWait chains these steps, briefly pointing this
 * process's descriptor 2 at a pipe during the launch so error output can be captured alongside the
 * communications stream. The handle is the shared state: Dispose frees it once and zeros it, and
 * after that execution returns InvalidRef.
 */
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;

namespace MacPlatformBindings.Security;

[SupportedOSPlatform("macos")]
public sealed class Authorization : IDisposable
{
    /// <summary>
    /// Absolute framework path used by every Security import below; the libc imports resolve by
    /// name instead.
    /// </summary>
    private const string SecurityLibrary = "/System/Library/Frameworks/Security.framework/Security";

    /// <summary>
    /// Native authorization reference. Zero means none or already freed, which IsValid reports.
    /// </summary>
    private nint _handle;
    /// <summary>
    /// Set by the first Dispose, so a second call does nothing and ExecuteWithPrivileges refuses to
    /// run.
    /// </summary>
    private bool _disposed;

    public nint Handle => _handle;
    public bool IsValid => _handle != nint.Zero;

    /// <summary>
    /// Built only by Create, and only from a nonzero reference that AuthorizationCreate returned
    /// with status zero.
    /// </summary>
    private Authorization(nint handle)
    {
        _handle = handle;
    }

    [DllImport(SecurityLibrary, EntryPoint = "AuthorizationCreate")]
    private static extern int AuthorizationCreate(
        nint rights,
        nint environment,
        AuthorizationFlags flags,
        out nint authorization);

    [DllImport(SecurityLibrary, EntryPoint = "AuthorizationFree")]
    private static extern int AuthorizationFree(nint authorization, AuthorizationFlags flags);

    [DllImport(SecurityLibrary, EntryPoint = "AuthorizationExecuteWithPrivileges")]
    private static extern int AuthorizationExecuteWithPrivileges(
        nint authorization,
        [MarshalAs(UnmanagedType.LPStr)] string pathToTool,
        AuthorizationFlags options,
        nint arguments,
        nint communicationsPipe);

    /// <summary>
    /// Same native entry point as the import above, but declared with an out parameter so the
    /// caller receives the FILE* communications stream.
    /// </summary>
    [DllImport(SecurityLibrary, EntryPoint = "AuthorizationExecuteWithPrivileges")]
    private static extern int AuthorizationExecuteWithPrivilegesWithPipe(
        nint authorization,
        [MarshalAs(UnmanagedType.LPStr)] string pathToTool,
        AuthorizationFlags options,
        nint arguments,
        out nint communicationsPipe);

    /// <summary>
    /// fileno and fclose act on that FILE* stream; the remaining libc imports manage raw
    /// descriptors for the stderr capture and for reaping the child.
    /// </summary>
    [DllImport("libc", EntryPoint = "fileno")]
    private static extern int fileno(nint stream);

    [DllImport("libc", EntryPoint = "fclose")]
    private static extern int fclose(nint stream);

    [DllImport("libc", EntryPoint = "pipe")]
    private static extern int pipe(int[] fds);

    [DllImport("libc", EntryPoint = "dup")]
    private static extern int dup(int fd);

    [DllImport("libc", EntryPoint = "dup2")]
    private static extern int dup2(int oldfd, int newfd);

    [DllImport("libc", EntryPoint = "close")]
    private static extern int close(int fd);

    [DllImport("libc", EntryPoint = "wait")]
    private static extern int wait(out int status);

    /// <summary>
    /// Returns the reference with Success, or null with the native status when creation fails or
    /// yields a zero reference; any managed exception becomes ManagedError.
    /// </summary>
    public static (Authorization? authorization, AuthorizationStatus status) Create(
        AuthorizationFlags flags = AuthorizationFlags.Defaults,
        string? prompt = null)
    {
        try
        {
            int status;
            nint authRef;

            // A null or empty prompt passes no environment at all.
            if (string.IsNullOrEmpty(prompt))
            {
                status = AuthorizationCreate(nint.Zero, nint.Zero, flags, out authRef);
            }
            else
            {
                status = CreateWithEnvironment(flags, prompt, out authRef);
            }

            // A zero reference counts as failure even when the status is zero.
            if (status != 0 || authRef == nint.Zero)
            {
                return (null, (AuthorizationStatus)status);
            }

            return (new Authorization(authRef), AuthorizationStatus.Success);
        }
        catch
        {
            return (null, AuthorizationStatus.ManagedError);
        }
    }

    /// <summary>
    /// Builds a one-item environment naming the prompt and calls AuthorizationCreate with it. Every
    /// unmanaged buffer lives only for that call and is freed in the finally blocks, in reverse
    /// order of allocation.
    /// </summary>
    private static int CreateWithEnvironment(AuthorizationFlags flags, string prompt, out nint authRef)
    {
        authRef = nint.Zero;

        byte[] promptBytes = Encoding.UTF8.GetBytes(prompt);
        // One extra byte holds the NUL terminator. For the prompt "Hi" the buffer is 3 bytes while
        // ValueLength stays 2.
        nint promptPtr = Marshal.AllocHGlobal(promptBytes.Length + 1);
        try
        {
            Marshal.Copy(promptBytes, 0, promptPtr, promptBytes.Length);
            Marshal.WriteByte(promptPtr, promptBytes.Length, 0);

            nint beginPromptName = Marshal.StringToHGlobalAnsi("prompt");
            try
            {
                var item = new AuthorizationItem
                {
                    Name = beginPromptName,
                    ValueLength = promptBytes.Length,
                    Value = promptPtr,
                    Flags = 0
                };

                nint itemPtr = Marshal.AllocHGlobal(Marshal.SizeOf<AuthorizationItem>());
                try
                {
                    // fDeleteOld is false because the freshly allocated block holds no earlier
                    // structure to release.
                    Marshal.StructureToPtr(item, itemPtr, false);

                    var itemSet = new AuthorizationItemSet
                    {
                        Count = 1,
                        Items = itemPtr
                    };

                    nint itemSetPtr = Marshal.AllocHGlobal(Marshal.SizeOf<AuthorizationItemSet>());
                    try
                    {
                        Marshal.StructureToPtr(itemSet, itemSetPtr, false);

                        // The authRef out value stays valid after the buffers are freed; only the
                        // environment memory is released here.
                        return AuthorizationCreate(nint.Zero, itemSetPtr, flags, out authRef);
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(itemSetPtr);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(itemPtr);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(beginPromptName);
            }
        }
        finally
        {
            Marshal.FreeHGlobal(promptPtr);
        }
    }

    /// <summary>
    /// Requests interactive, extendable, preauthorized rights, then runs /bin/echo auth with them
    /// and reaps that child. If the run fails, the reference is disposed and the execution status
    /// is returned, so callers get either an authorization that has already run a tool or null.
    /// </summary>
    public static (Authorization? authorization, AuthorizationStatus status) CreateWithPrompt(string? prompt = null)
    {
        var flags = AuthorizationFlags.InteractionAllowed |
                    AuthorizationFlags.ExtendRights |
                    AuthorizationFlags.PreAuthorize;

        var (auth, status) = Create(flags, prompt);

        if (auth is null || status != AuthorizationStatus.Success)
        {
            return (null, status);
        }

        // The params overload closes the communications stream, so only the child process remains
        // to be reaped below.
        var execStatus = auth.ExecuteWithPrivileges("/bin/echo", "auth");
        if (execStatus != AuthorizationStatus.Success)
        {
            auth.Dispose();
            return (null, execStatus);
        }

        // The exit code is ignored; this call only collects the echo child.
        auth.WaitForCompletion();

        return (auth, AuthorizationStatus.Success);
    }

    /// <summary>
    /// Launches the tool with a C-style argv built from the strings and hands back the
    /// communications stream, which the caller must fclose. Returns InvalidRef after Dispose or
    /// when there is no reference, and ManagedError when marshalling throws.
    /// </summary>
    public AuthorizationStatus ExecuteWithPrivileges(string pathToTool, string[] arguments, out nint pipe)
    {
        pipe = nint.Zero;

        if (_disposed || _handle == nint.Zero)
        {
            return AuthorizationStatus.InvalidRef;
        }

        // One extra slot stays zero as the argv terminator. For two arguments the array is { p0,
        // p1, 0 }.
        nint[] argPtrs = new nint[arguments.Length + 1];
        try
        {
            for (int i = 0; i < arguments.Length; i++)
            {
                argPtrs[i] = Marshal.StringToHGlobalAnsi(arguments[i]);
            }
            argPtrs[arguments.Length] = nint.Zero;

            // Pinned so the native call sees a fixed address for the pointer array.
            GCHandle pinnedArray = GCHandle.Alloc(argPtrs, GCHandleType.Pinned);
            try
            {
                nint argsPtr = pinnedArray.AddrOfPinnedObject();
                return (AuthorizationStatus)AuthorizationExecuteWithPrivilegesWithPipe(
                    _handle,
                    pathToTool,
                    AuthorizationFlags.Defaults,
                    argsPtr,
                    out pipe);
            }
            finally
            {
                pinnedArray.Free();
            }
        }
        catch
        {
            return AuthorizationStatus.ManagedError;
        }
        finally
        {
            // Zero entries are skipped. This covers the terminator and any slots left unfilled if
            // a string allocation threw midway.
            foreach (var ptr in argPtrs)
            {
                if (ptr != nint.Zero)
                    Marshal.FreeHGlobal(ptr);
            }
        }
    }

    /// <summary>
    /// Discards the communications stream by closing it at once; the launched child still needs
    /// WaitForCompletion.
    /// </summary>
    public AuthorizationStatus ExecuteWithPrivileges(string pathToTool, params string[] arguments)
    {
        var status = ExecuteWithPrivileges(pathToTool, arguments, out var pipe);
        if (pipe != nint.Zero)
        {
            try { fclose(pipe); } catch { }
        }
        return status;
    }

    /// <summary>
    /// Blocks in wait() until a child of this process ends. If the child exited normally (low 7
    /// bits of the status zero), returns the exit code from bits 8–15; status 0x0100 gives 1.
    /// Returns -1 when wait fails, a signal ended the child or the call threw.
    /// </summary>
    public int WaitForCompletion()
    {
        try
        {
            if (wait(out int status) == -1)
            {
                return -1;
            }
            if ((status & 0x7F) == 0)
            {
                return (status >> 8) & 0xFF;
            }
            return -1;
        }
        catch
        {
            return -1;
        }
    }

    /// <summary>
    /// Returns the launch status, the child's exit code from WaitForCompletion, and the trimmed
    /// communications-stream text and captured descriptor-2 text joined by a newline. A failed
    /// launch returns -1 and empty output without waiting.
    /// </summary>
    public (AuthorizationStatus status, int exitCode, string output) ExecuteWithPrivilegesAndWait(
        string pathToTool,
        params string[] arguments)
    {
        int[]? pipeFds = null;
        int savedStderr = -1;
        int pipeRead = -1;
        try
        {
            // If pipe() fails, descriptor 2 is left untouched and only the communications stream
            // is read.
            pipeFds = new int[2];
            if (pipe(pipeFds) == 0)
            {
                pipeRead = pipeFds[0];
                // Descriptor 2 is duplicated first so it can be restored. The pipe's write end
                // then replaces it, and the original write end is closed so descriptor 2 is this
                // process's only reference to that end.
                savedStderr = dup(2);
                dup2(pipeFds[1], 2);
                close(pipeFds[1]);
            }

            var status = ExecuteWithPrivileges(pathToTool, arguments, out var outputPipe);

            // Restoring right after the launch drops this process's hold on the write end, so the
            // read below can reach end of file once no writer remains. Setting savedStderr to -1
            // stops the finally block from restoring a second time.
            if (savedStderr >= 0)
            {
                dup2(savedStderr, 2);
                close(savedStderr);
                savedStderr = -1;
            }

            if (status != AuthorizationStatus.Success)
            {
                return (status, -1, "");
            }

            // The communications stream is drained on another thread while this thread reads the
            // stderr pipe, so neither read waits for the other to finish.
            Task<string> outputTask = Task.Run(() => ReadPipeOutput(outputPipe));

            string errorPipeOutput = "";
            if (pipeRead >= 0)
            {
                // Ownership of the descriptor passes to the SafeFileHandle, so pipeRead is cleared
                // to keep the finally block from closing it again.
                int readFd = pipeRead;
                pipeRead = -1;
                using var readStream = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(readFd, ownsHandle: true), FileAccess.Read);
                using var reader = new StreamReader(readStream, Encoding.UTF8);
                errorPipeOutput = reader.ReadToEnd();
            }

            string outputPipeOutput = outputTask.GetAwaiter().GetResult();

            int exitCode = WaitForCompletion();

            // Empty parts are dropped. Outputs "done\n" and "" combine to "done", while "a" and
            // "b" combine to "a\nb".
            string combined = string.Join("\n", new[] { outputPipeOutput.Trim(), errorPipeOutput.Trim() }.Where(s => !string.IsNullOrEmpty(s)));
            return (AuthorizationStatus.Success, exitCode, combined);
        }
        finally
        {
            // Reached on exceptions or early returns. It restores descriptor 2 if it is still
            // redirected and closes a read end not yet handed to a stream.
            if (savedStderr >= 0)
            {
                dup2(savedStderr, 2);
                close(savedStderr);
            }
            if (pipeRead >= 0)
                close(pipeRead);
        }
    }

    /// <summary>
    /// Reads the FILE* stream to end of file as UTF-8 and fcloses any nonzero stream. A zero
    /// stream, a negative descriptor or a read error yields an empty string.
    /// </summary>
    private static string ReadPipeOutput(nint filePtr)
    {
        if (filePtr == nint.Zero)
        {
            return "";
        }

        try
        {
            int fd = fileno(filePtr);
            if (fd < 0)
            {
                return "";
            }
            // ownsHandle is false because the fclose in finally closes the descriptor along with
            // the stream.
            using var fileStream = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(fd, ownsHandle: false), FileAccess.Read);
            using var reader = new StreamReader(fileStream, Encoding.UTF8);
            return reader.ReadToEnd();
        }
        catch
        {
            return "";
        }
        finally
        {
            try { fclose(filePtr); } catch { }
        }
    }

    /// <summary>
    /// Frees the reference with DestroyRights at most once. _disposed is set before the native
    /// call, so a repeat call returns at once even if freeing throws, and the zeroed handle makes
    /// IsValid report false.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        _disposed = true;

        if (_handle != nint.Zero)
        {
            try
            {
                AuthorizationFree(_handle, AuthorizationFlags.DestroyRights);
            }
            catch
            {
                // Ignore cleanup errors
            }
            _handle = nint.Zero;
        }
    }
}
