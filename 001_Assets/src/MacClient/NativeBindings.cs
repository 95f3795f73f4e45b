/*
 * Wraps a native Objective-C view class, SshTerminal (an NSScrollView subclass), so managed code
 * can configure and drive a terminal session through it. Connection settings, credentials, X11
 * options and verbosity are properties; tunnels, connect, disconnect, resume and text sending are
 * methods. Every member sends an Objective-C message using a selector handle cached in a static
 * field. IsDirectBinding, fixed in each constructor, chooses between a plain send to Handle and a
 * send to the superclass through SuperHandle. String arguments become temporary native NSStrings
 * that are released right after the message returns.
 */
using MonoMac.AppKit;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;

namespace NativeBindings
{
  // @interface SshTerminal : NSScrollView
  [Register ("SshTerminal", true)]
  public class SshTerminal : NSScrollView, Daldevel.RemoteDesktopManager.Forms.IDaldevelTerminal
  {
    #pragma warning disable 1591

    /// <summary>
    /// Managed construction path. The base constructor is given NSObjectFlag.Empty so it sends no
    /// initializer of its own, and init is sent below.
    /// </summary>
    [EditorBrowsable (EditorBrowsableState.Advanced)]
    [Export ("init")]
    public SshTerminal () : base (NSObjectFlag.Empty)
    {
      // True only when the runtime type is declared in the same assembly as
      // API.Messaging.this_assembly, such as SshTerminal itself. A subclass declared in another
      // assembly gets false, and every member then routes through objc_msgSendSuper.
      IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
      if (IsDirectBinding) {
        // init may return a different object than the one it was sent to, so the returned pointer
        // is what InitializeHandle stores as this wrapper's handle.
        InitializeHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
      } else {
        // For a subclass in another assembly, a plain send to Handle could dispatch back into that
        // subclass's managed override of the same selector. Sending to SuperHandle reaches the
        // native SshTerminal implementation instead.
        InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
      }
    }

    /// <summary>
    /// Initializer used when the view is decoded from an archive, for example a nib. A null coder
    /// fails with NullReferenceException at coder.Handle, before any message is sent.
    /// </summary>
    [DesignatedInitializer]
    [EditorBrowsable (EditorBrowsableState.Advanced)]
    [Export ("initWithCoder:")]
    public SshTerminal (NSCoder coder) : base (NSObjectFlag.Empty)
    {
      // Fixed before the initializer message, because the branch below depends on it.
      IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
      if (IsDirectBinding) {
        InitializeHandle (API.Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
      } else {
        InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
      }
    }

    /// <summary>
    /// Sends no initializer message at all. A subclass uses it when it initializes the native
    /// object itself.
    /// </summary>
    [EditorBrowsable (EditorBrowsableState.Advanced)]
    public SshTerminal (NSObjectFlag t) : base (t)
    {
      IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
    }

    /// <summary>
    /// Wraps a native instance that already exists, for example one handed back from Objective-C.
    /// No init is sent, so the object keeps its current native state.
    /// </summary>
    [EditorBrowsable (EditorBrowsableState.Advanced)]
    public SshTerminal (IntPtr handle) : base (handle)
    {
      IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
    }

    /// <summary>
    /// Returns the native class looked up by the name "SshTerminal". Because Register is given
    /// true, this type binds that existing class and does not create a new one.
    /// </summary>
    public override IntPtr ClassHandle { get { return class_ptr; } }

    // -(void)addForwardTunnelWithPort:(int)port onHost:(NSString *)hostName andRemotePort:(int)remotePort onRemoteHost:(NSString *)remoteHostName;
    [Export ("addForwardTunnelWithPort:onHost:andRemotePort:onRemoteHost:")]
    public virtual void AddForwardTunnel (int port, string hostName, int remotePort, string remoteHostName)
    {
      // Both null checks run before any NSString is created, so a throw here leaves no native
      // string to release.
      if (hostName == null)
        throw new ArgumentNullException ("hostName");
      if (remoteHostName == null)
        throw new ArgumentNullException ("remoteHostName");
      // Each call creates a new native NSString from the managed text. It is valid only until the
      // matching ReleaseNative below.
      var hostName_ptr = NSString.CreateNative (hostName);
      var remoteHostName_ptr = NSString.CreateNative (remoteHostName);
      // Sends the two ports as plain ints, with no range check here. For example, port 8080 on
      // "localhost" with remotePort 80 on "web" reaches the native method exactly as given.
      if (IsDirectBinding) {
        API.Messaging.void_objc_msgSend_int_IntPtr_int_IntPtr (this.Handle, addForwardTunnelWithPort_OnHost_AndRemotePort_OnRemoteHostSelector, port, hostName_ptr, remotePort, remoteHostName_ptr);
      } else {
        API.Messaging.void_objc_msgSendSuper_int_IntPtr_int_IntPtr (this.SuperHandle, addForwardTunnelWithPort_OnHost_AndRemotePort_OnRemoteHostSelector, port, hostName_ptr, remotePort, remoteHostName_ptr);
      }
      // Releases the temporary strings once the message returns. Any use after the call relies on
      // the native method having kept its own reference or copy.
      NSString.ReleaseNative (hostName_ptr);
      NSString.ReleaseNative (remoteHostName_ptr);
    }

    // -(void)addReverseTunnelWithPort:(int)port onHost:(NSString *)hostName andRemotePort:(int)remotePort onRemoteHost:(NSString *)remoteHostName;
    [Export ("addReverseTunnelWithPort:onHost:andRemotePort:onRemoteHost:")]
    public virtual void AddReverseTunnel (int port, string hostName, int remotePort, string remoteHostName)
    {
      // Has the same checks, marshaling and release order as AddForwardTunnel. Only the selector
      // differs.
      if (hostName == null)
        throw new ArgumentNullException ("hostName");
      if (remoteHostName == null)
        throw new ArgumentNullException ("remoteHostName");
      var hostName_ptr = NSString.CreateNative (hostName);
      var remoteHostName_ptr = NSString.CreateNative (remoteHostName);
      if (IsDirectBinding) {
        API.Messaging.void_objc_msgSend_int_IntPtr_int_IntPtr (this.Handle, addReverseTunnelWithPort_OnHost_AndRemotePort_OnRemoteHostSelector, port, hostName_ptr, remotePort, remoteHostName_ptr);
      } else {
        API.Messaging.void_objc_msgSendSuper_int_IntPtr_int_IntPtr (this.SuperHandle, addReverseTunnelWithPort_OnHost_AndRemotePort_OnRemoteHostSelector, port, hostName_ptr, remotePort, remoteHostName_ptr);
      }
      NSString.ReleaseNative (hostName_ptr);
      NSString.ReleaseNative (remoteHostName_ptr);
    }

    // -(void)clearAllTunnels;
    [Export ("clearAllTunnels")]
    public virtual void ClearAllTunnels ()
    {
      // Sends no arguments and returns nothing. Whatever state it clears belongs to the native
      // object.
      if (IsDirectBinding) {
        API.Messaging.void_objc_msgSend (this.Handle, clearAllTunnelsSelector);
      } else {
        API.Messaging.void_objc_msgSendSuper (this.SuperHandle, clearAllTunnelsSelector);
      }
    }

    // -(void)connect;
    [Export ("connect")]
    public virtual void Connect ()
    {
      // Returns no status. The result is observable only through State or the event delegate set
      // with SetEventDelegate.
      if (IsDirectBinding) {
        API.Messaging.void_objc_msgSend (this.Handle, connectSelector);
      } else {
        API.Messaging.void_objc_msgSendSuper (this.SuperHandle, connectSelector);
      }
    }

    // -(void)disconnect;
    [Export ("disconnect")]
    public virtual void Disconnect ()
    {
      // Like Connect, it reports nothing back to the managed caller.
      if (IsDirectBinding) {
        API.Messaging.void_objc_msgSend (this.Handle, disconnectSelector);
      } else {
        API.Messaging.void_objc_msgSendSuper (this.SuperHandle, disconnectSelector);
      }
    }

    // -(void)resume;
    [Export ("resume")]
    public virtual void Resume ()
    {
      // Argument-free send. It differs from ResumeAndRememberServer only in the selector it sends.
      if (IsDirectBinding) {
        API.Messaging.void_objc_msgSend (this.Handle, resumeSelector);
      } else {
        API.Messaging.void_objc_msgSendSuper (this.SuperHandle, resumeSelector);
      }
    }

    // -(void)resumeAndRememberServer;
    [Export ("resumeAndRememberServer")]
    public virtual void ResumeAndRememberServer ()
    {
      // Argument-free send with its own selector. Nothing is passed about which server is meant.
      if (IsDirectBinding) {
        API.Messaging.void_objc_msgSend (this.Handle, resumeAndRememberServerSelector);
      } else {
        API.Messaging.void_objc_msgSendSuper (this.SuperHandle, resumeAndRememberServerSelector);
      }
    }

    // -(void)send:(NSString *)command;
    [Export ("send:")]
    public virtual void Send (string command)
    {
      // A null command throws, but an empty string is marshaled and sent as an empty NSString.
      if (command == null)
        throw new ArgumentNullException ("command");
      // The command text goes to the native side unchanged, with no line ending added here.
      var command_ptr = NSString.CreateNative (command);
      if (IsDirectBinding) {
        API.Messaging.void_objc_msgSend_IntPtr (this.Handle, sendSelector, command_ptr);
      } else {
        API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, sendSelector, command_ptr);
      }
      // Releases the temporary string after the send, as in AddForwardTunnel.
      NSString.ReleaseNative (command_ptr);
    }

    // -(void)setEventDelegate:(SshTerminalEvent *)terminalEvent;
    [Export ("setEventDelegate:")]
    public virtual void SetEventDelegate (SshTerminalEvent terminalEvent)
    {
      // Only the delegate's native handle is sent. This wrapper stores no managed reference to
      // terminalEvent.
      if (terminalEvent == null)
        throw new ArgumentNullException ("terminalEvent");
      if (IsDirectBinding) {
        // Passes terminalEvent.Handle directly, with no string marshaling and so nothing to
        // release afterwards.
        API.Messaging.void_objc_msgSend_IntPtr (this.Handle, setEventDelegateSelector, terminalEvent.Handle);
      } else {
        API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, setEventDelegateSelector, terminalEvent.Handle);
      }
    }

    // -(void)setKeyFilePassword:(NSString *)keyFilePassword;
    [Export ("setKeyFilePassword:")]
    public virtual void SetKeyFilePassword (string keyFilePassword)
    {
      // Uses the same create-send-release sequence as Send. The native string exists only for the
      // duration of the call.
      if (keyFilePassword == null)
        throw new ArgumentNullException ("keyFilePassword");
      var keyFilePassword_ptr = NSString.CreateNative (keyFilePassword);
      if (IsDirectBinding) {
        API.Messaging.void_objc_msgSend_IntPtr (this.Handle, setKeyFilePasswordSelector, keyFilePassword_ptr);
      } else {
        API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, setKeyFilePasswordSelector, keyFilePassword_ptr);
      }
      NSString.ReleaseNative (keyFilePassword_ptr);
    }

    // -(void)setPassword:(NSString *)password;
    [Export ("setPassword:")]
    public virtual void SetPassword (string password)
    {
      // A null password throws before any native string is created. An empty password is sent as
      // an empty NSString.
      if (password == null)
        throw new ArgumentNullException ("password");
      var password_ptr = NSString.CreateNative (password);
      if (IsDirectBinding) {
        API.Messaging.void_objc_msgSend_IntPtr (this.Handle, setPasswordSelector, password_ptr);
      } else {
        API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, setPasswordSelector, password_ptr);
      }
      NSString.ReleaseNative (password_ptr);
    }

    /// <summary>
    /// Read and written by separate getter and setter selectors on the native object. The managed
    /// side keeps no copy, so each read asks the native object again.
    /// </summary>
    public virtual bool AgentForwarding {
      [Export ("agentForwarding")]
      get {
        if (IsDirectBinding) {
          return API.Messaging.bool_objc_msgSend (this.Handle, agentForwardingSelector);
        } else {
          return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, agentForwardingSelector);
        }
      }
      [Export ("setAgentForwarding:")]
      set {
        if (IsDirectBinding) {
          API.Messaging.void_objc_msgSend_bool (this.Handle, setAgentForwardingSelector, value);
        } else {
          API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, setAgentForwardingSelector, value);
        }
      }
    }

    /// <summary>
    /// The setter forwards any int without validation. A value such as 0 or a negative number
    /// reaches the native setter unchanged.
    /// </summary>
    public virtual int ColumnCount {
      [Export ("columnCount")]
      get {
        if (IsDirectBinding) {
          return API.Messaging.int_objc_msgSend (this.Handle, columnCountSelector);
        } else {
          return API.Messaging.int_objc_msgSendSuper (this.SuperHandle, columnCountSelector);
        }
      }
      [Export ("setColumnCount:")]
      set {
        if (IsDirectBinding) {
          API.Messaging.void_objc_msgSend_int (this.Handle, setColumnCountSelector, value);
        } else {
          API.Messaging.void_objc_msgSendSuper_int (this.SuperHandle, setColumnCountSelector, value);
        }
      }
    }

    /// <summary>
    /// The getter maps a nil native result to null through NSString.FromHandle, but the setter
    /// rejects null. A host name can therefore read back as null yet cannot be written as null.
    /// </summary>
    public virtual string HostName {
      [Export ("hostName")]
      get {
        if (IsDirectBinding) {
          // NSString.FromHandle copies the native text into a new managed string, so later native
          // changes do not affect a string already returned.
          return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, hostNameSelector));
        } else {
          return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, hostNameSelector));
        }
      }
      [Export ("setHostName:")]
      set {
        if (value == null)
          throw new ArgumentNullException ("value");
        var value_ptr = NSString.CreateNative (value);
        if (IsDirectBinding) {
          API.Messaging.void_objc_msgSend_IntPtr (this.Handle, setHostNameSelector, value_ptr);
        } else {
          API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, setHostNameSelector, value_ptr);
        }
        NSString.ReleaseNative (value_ptr);
      }
    }

    /// <summary>
    /// Passed through as a raw int in both directions, with no enum or validation on the managed
    /// side.
    /// </summary>
    public virtual int InternetProtocol {
      [Export ("internetProtocol")]
      get {
        if (IsDirectBinding) {
          return API.Messaging.int_objc_msgSend (this.Handle, internetProtocolSelector);
        } else {
          return API.Messaging.int_objc_msgSendSuper (this.SuperHandle, internetProtocolSelector);
        }
      }
      [Export ("setInternetProtocol:")]
      set {
        if (IsDirectBinding) {
          API.Messaging.void_objc_msgSend_int (this.Handle, setInternetProtocolSelector, value);
        } else {
          API.Messaging.void_objc_msgSendSuper_int (this.SuperHandle, setInternetProtocolSelector, value);
        }
      }
    }

    /// <summary>
    /// Follows the same rules as HostName: nil reads back as null, and assigning null throws before
    /// anything is marshaled.
    /// </summary>
    public virtual string KeyFilePath {
      [Export ("keyFilePath")]
      get {
        if (IsDirectBinding) {
          return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, keyFilePathSelector));
        } else {
          return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, keyFilePathSelector));
        }
      }
      [Export ("setKeyFilePath:")]
      set {
        if (value == null)
          throw new ArgumentNullException ("value");
        var value_ptr = NSString.CreateNative (value);
        if (IsDirectBinding) {
          API.Messaging.void_objc_msgSend_IntPtr (this.Handle, setKeyFilePathSelector, value_ptr);
        } else {
          API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, setKeyFilePathSelector, value_ptr);
        }
        NSString.ReleaseNative (value_ptr);
      }
    }

    /// <summary>
    /// No range check is applied. Assigning 70000 or -1 sends that int to the native setter
    /// unchanged.
    /// </summary>
    public virtual int Port {
      [Export ("port")]
      get {
        if (IsDirectBinding) {
          return API.Messaging.int_objc_msgSend (this.Handle, portSelector);
        } else {
          return API.Messaging.int_objc_msgSendSuper (this.SuperHandle, portSelector);
        }
      }
      [Export ("setPort:")]
      set {
        if (IsDirectBinding) {
          API.Messaging.void_objc_msgSend_int (this.Handle, setPortSelector, value);
        } else {
          API.Messaging.void_objc_msgSendSuper_int (this.SuperHandle, setPortSelector, value);
        }
      }
    }

    /// <summary>
    /// Read-only: only the state selector is bound and no setter exists. Each read returns the
    /// native object's current int value.
    /// </summary>
    public virtual int State {
      [Export ("state")]
      get {
        if (IsDirectBinding) {
          return API.Messaging.int_objc_msgSend (this.Handle, stateSelector);
        } else {
          return API.Messaging.int_objc_msgSendSuper (this.SuperHandle, stateSelector);
        }
      }
    }

    /// <summary>
    /// Follows the same nullable-read, non-null-write rules as HostName.
    /// </summary>
    public virtual string UserName {
      [Export ("userName")]
      get {
        if (IsDirectBinding) {
          return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, userNameSelector));
        } else {
          return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, userNameSelector));
        }
      }
      [Export ("setUserName:")]
      set {
        if (value == null)
          throw new ArgumentNullException ("value");
        var value_ptr = NSString.CreateNative (value);
        if (IsDirectBinding) {
          API.Messaging.void_objc_msgSend_IntPtr (this.Handle, setUserNameSelector, value_ptr);
        } else {
          API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, setUserNameSelector, value_ptr);
        }
        NSString.ReleaseNative (value_ptr);
      }
    }

    /// <summary>
    /// Boolean flag marshaled through the bool_objc_msgSend variants, like AgentForwarding.
    /// </summary>
    public virtual bool Verbose {
      [Export ("verbose")]
      get {
        if (IsDirectBinding) {
          return API.Messaging.bool_objc_msgSend (this.Handle, verboseSelector);
        } else {
          return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, verboseSelector);
        }
      }
      [Export ("setVerbose:")]
      set {
        if (IsDirectBinding) {
          API.Messaging.void_objc_msgSend_bool (this.Handle, setVerboseSelector, value);
        } else {
          API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, setVerboseSelector, value);
        }
      }
    }

    /// <summary>
    /// Plain int in both directions. How it relates to Verbose is decided by the native object, not
    /// here.
    /// </summary>
    public virtual int VerbosityLevel {
      [Export ("verbosityLevel")]
      get {
        if (IsDirectBinding) {
          return API.Messaging.int_objc_msgSend (this.Handle, verbosityLevelSelector);
        } else {
          return API.Messaging.int_objc_msgSendSuper (this.SuperHandle, verbosityLevelSelector);
        }
      }
      [Export ("setVerbosityLevel:")]
      set {
        if (IsDirectBinding) {
          API.Messaging.void_objc_msgSend_int (this.Handle, setVerbosityLevelSelector, value);
        } else {
          API.Messaging.void_objc_msgSendSuper_int (this.SuperHandle, setVerbosityLevelSelector, value);
        }
      }
    }

    /// <summary>
    /// String property with the same marshaling as HostName. The setter throws on null before
    /// creating a native string.
    /// </summary>
    public virtual string X11Authentication {
      [Export ("x11Authentication")]
      get {
        if (IsDirectBinding) {
          return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, x11AuthenticationSelector));
        } else {
          return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, x11AuthenticationSelector));
        }
      }
      [Export ("setX11Authentication:")]
      set {
        if (value == null)
          throw new ArgumentNullException ("value");
        var value_ptr = NSString.CreateNative (value);
        if (IsDirectBinding) {
          API.Messaging.void_objc_msgSend_IntPtr (this.Handle, setX11AuthenticationSelector, value_ptr);
        } else {
          API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, setX11AuthenticationSelector, value_ptr);
        }
        NSString.ReleaseNative (value_ptr);
      }
    }

    /// <summary>
    /// Same pattern: the getter copies through FromHandle, and the setter creates, sends and
    /// releases a temporary NSString.
    /// </summary>
    public virtual string X11AuthorityFile {
      [Export ("x11AuthorityFile")]
      get {
        if (IsDirectBinding) {
          return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, x11AuthorityFileSelector));
        } else {
          return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, x11AuthorityFileSelector));
        }
      }
      [Export ("setX11AuthorityFile:")]
      set {
        if (value == null)
          throw new ArgumentNullException ("value");
        var value_ptr = NSString.CreateNative (value);
        if (IsDirectBinding) {
          API.Messaging.void_objc_msgSend_IntPtr (this.Handle, setX11AuthorityFileSelector, value_ptr);
        } else {
          API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, setX11AuthorityFileSelector, value_ptr);
        }
        NSString.ReleaseNative (value_ptr);
      }
    }

    /// <summary>
    /// Same string marshaling and null rule as the other X11 string properties.
    /// </summary>
    public virtual string X11Display {
      [Export ("x11Display")]
      get {
        if (IsDirectBinding) {
          return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, x11DisplaySelector));
        } else {
          return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, x11DisplaySelector));
        }
      }
      [Export ("setX11Display:")]
      set {
        if (value == null)
          throw new ArgumentNullException ("value");
        var value_ptr = NSString.CreateNative (value);
        if (IsDirectBinding) {
          API.Messaging.void_objc_msgSend_IntPtr (this.Handle, setX11DisplaySelector, value_ptr);
        } else {
          API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, setX11DisplaySelector, value_ptr);
        }
        NSString.ReleaseNative (value_ptr);
      }
    }

    /// <summary>
    /// Boolean flag with the same dispatch as AgentForwarding and Verbose.
    /// </summary>
    public virtual bool X11Forwarding {
      [Export ("x11Forwarding")]
      get {
        if (IsDirectBinding) {
          return API.Messaging.bool_objc_msgSend (this.Handle, x11ForwardingSelector);
        } else {
          return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, x11ForwardingSelector);
        }
      }
      [Export ("setX11Forwarding:")]
      set {
        if (IsDirectBinding) {
          API.Messaging.void_objc_msgSend_bool (this.Handle, setX11ForwardingSelector, value);
        } else {
          API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, setX11ForwardingSelector, value);
        }
      }
    }
    /// <summary>
    /// Selector handles are resolved once, during type initialization, and shared by every
    /// instance. Each string must match the native method name exactly, including every colon.
    /// </summary>
    static readonly IntPtr addForwardTunnelWithPort_OnHost_AndRemotePort_OnRemoteHostSelector = Selector.GetHandle ("addForwardTunnelWithPort:onHost:andRemotePort:onRemoteHost:");

    static readonly IntPtr addReverseTunnelWithPort_OnHost_AndRemotePort_OnRemoteHostSelector = Selector.GetHandle ("addReverseTunnelWithPort:onHost:andRemotePort:onRemoteHost:");

    static readonly IntPtr agentForwardingSelector = Selector.GetHandle ("agentForwarding");

    static readonly IntPtr clearAllTunnelsSelector = Selector.GetHandle ("clearAllTunnels");

    static readonly IntPtr columnCountSelector = Selector.GetHandle ("columnCount");

    static readonly IntPtr connectSelector = Selector.GetHandle ("connect");

    static readonly IntPtr disconnectSelector = Selector.GetHandle ("disconnect");

    static readonly IntPtr hostNameSelector = Selector.GetHandle ("hostName");

    static readonly IntPtr internetProtocolSelector = Selector.GetHandle ("internetProtocol");

    static readonly IntPtr keyFilePathSelector = Selector.GetHandle ("keyFilePath");

    static readonly IntPtr portSelector = Selector.GetHandle ("port");

    static readonly IntPtr resumeSelector = Selector.GetHandle ("resume");

    static readonly IntPtr resumeAndRememberServerSelector = Selector.GetHandle ("resumeAndRememberServer");

    /// <summary>
    /// The trailing colon marks the single argument. Without it the selector would name a
    /// different, argument-free method.
    /// </summary>
    static readonly IntPtr sendSelector = Selector.GetHandle ("send:");

    static readonly IntPtr setAgentForwardingSelector = Selector.GetHandle ("setAgentForwarding:");

    static readonly IntPtr setColumnCountSelector = Selector.GetHandle ("setColumnCount:");

    /// <summary>
    /// Selector used by SetEventDelegate. It takes one object argument, the delegate's handle.
    /// </summary>
    static readonly IntPtr setEventDelegateSelector = Selector.GetHandle ("setEventDelegate:");

    static readonly IntPtr setHostNameSelector = Selector.GetHandle ("setHostName:");

    static readonly IntPtr setInternetProtocolSelector = Selector.GetHandle ("setInternetProtocol:");

    static readonly IntPtr setKeyFilePasswordSelector = Selector.GetHandle ("setKeyFilePassword:");

    static readonly IntPtr setKeyFilePathSelector = Selector.GetHandle ("setKeyFilePath:");

    static readonly IntPtr setPasswordSelector = Selector.GetHandle ("setPassword:");

    static readonly IntPtr setPortSelector = Selector.GetHandle ("setPort:");

    static readonly IntPtr setUserNameSelector = Selector.GetHandle ("setUserName:");

    static readonly IntPtr setVerboseSelector = Selector.GetHandle ("setVerbose:");

    static readonly IntPtr setVerbosityLevelSelector = Selector.GetHandle ("setVerbosityLevel:");

    static readonly IntPtr setX11AuthenticationSelector = Selector.GetHandle ("setX11Authentication:");

    static readonly IntPtr setX11AuthorityFileSelector = Selector.GetHandle ("setX11AuthorityFile:");

    static readonly IntPtr setX11DisplaySelector = Selector.GetHandle ("setX11Display:");

    static readonly IntPtr setX11ForwardingSelector = Selector.GetHandle ("setX11Forwarding:");

    /// <summary>
    /// Only a getter selector exists for state, which matches the read-only State property.
    /// </summary>
    static readonly IntPtr stateSelector = Selector.GetHandle ("state");

    static readonly IntPtr userNameSelector = Selector.GetHandle ("userName");

    static readonly IntPtr verboseSelector = Selector.GetHandle ("verbose");

    static readonly IntPtr verbosityLevelSelector = Selector.GetHandle ("verbosityLevel");

    static readonly IntPtr x11AuthenticationSelector = Selector.GetHandle ("x11Authentication");

    static readonly IntPtr x11AuthorityFileSelector = Selector.GetHandle ("x11AuthorityFile");

    static readonly IntPtr x11DisplaySelector = Selector.GetHandle ("x11Display");

    static readonly IntPtr x11ForwardingSelector = Selector.GetHandle ("x11Forwarding");

    /// <summary>
    /// Resolved by name during type initialization. It has to match the name given to Register so
    /// that ClassHandle points at the same native class.
    /// </summary>
    static readonly IntPtr class_ptr = Class.GetHandle ("SshTerminal");
    #pragma warning restore 1591
  }
}
