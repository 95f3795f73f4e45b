/*
 * Exposes the native SFCertificateView class to managed code, along with an interface and two
 * enums. Each view member forwards to one Objective-C selector whose handle is cached in a static
 * field, so selector lookup happens once per type rather than once per call. Every constructor
 * sets IsDirectBinding before anything else. Every later call reads that flag to choose between
 * messaging Handle and messaging SuperHandle, which lets a subclass defined elsewhere reach the
 * native implementation instead of its own override.
 */
using System;
using System.ComponentModel;

using MonoMac.ObjCRuntime;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.CoreGraphics;
using MonoMac.Security;
 namespace NativeBindings {
/// <summary>
/// Contract for a controller that exposes a native view; callers read NativeView and hand
/// configuration to Connect as an NSDictionary.
/// </summary>
public interface INativeViewController {
NSView NativeView { get; }

void Connect(NSDictionary options);
}
/// <summary>
/// Values are set explicitly and backed by int, so reordering members never changes the numbers
/// they carry.
/// </summary>
public enum MMTabBarTearOffStyle: int {
MMTabBarTearOffAlphaWindow = 0,
MMTabBarTearOffMiniwindow = 1
}
/// <summary>
/// Connected is 0 and Disconnected is 1; the default value of a field of this type is therefore
/// Connected.
/// </summary>
public enum SessionStatus: int {
Connected = 0,
Disconnected = 1
}
/// <summary>
/// Passing true registers this as a wrapper for an existing native class, not a new class to be
/// created in the Objective-C runtime.
/// </summary>
[Register("SFCertificateView",true)]
public class SFCertificateView: NSView {
/// <summary>
/// Each selector handle is resolved once, when the type is first used; the members below pass only
/// these cached handles.
/// </summary>
private const string selCertificate = "certificate";
static readonly IntPtr selCertificateHandle = Selector.GetHandle ("certificate");

private const string selDetailsDisclosed = "detailsDisclosed";
static readonly IntPtr selDetailsDisclosedHandle = Selector.GetHandle ("detailsDisclosed");

private const string selDetailsDisplayed = "detailsDisplayed";
static readonly IntPtr selDetailsDisplayedHandle = Selector.GetHandle ("detailsDisplayed");

private const string selIsEditable = "isEditable";
static readonly IntPtr selIsEditableHandle = Selector.GetHandle ("isEditable");

private const string selIsTrustDisplayed = "isTrustDisplayed";
static readonly IntPtr selIsTrustDisplayedHandle = Selector.GetHandle ("isTrustDisplayed");

private const string selPolicies = "policies";
static readonly IntPtr selPoliciesHandle = Selector.GetHandle ("policies");

private const string selPoliciesDisclosed = "policiesDisclosed";
static readonly IntPtr selPoliciesDisclosedHandle = Selector.GetHandle ("policiesDisclosed");

private const string selSaveTrustSettings = "saveTrustSettings";
static readonly IntPtr selSaveTrustSettingsHandle = Selector.GetHandle ("saveTrustSettings");

private const string selSetCertificate_ = "setCertificate:";
static readonly IntPtr selSetCertificate_Handle = Selector.GetHandle ("setCertificate:");

private const string selSetDetailsDisclosed_ = "setDetailsDisclosed:";
static readonly IntPtr selSetDetailsDisclosed_Handle = Selector.GetHandle ("setDetailsDisclosed:");

private const string selSetDisplayDetails_ = "setDisplayDetails:";
static readonly IntPtr selSetDisplayDetails_Handle = Selector.GetHandle ("setDisplayDetails:");

private const string selSetDisplayTrust_ = "setDisplayTrust:";
static readonly IntPtr selSetDisplayTrust_Handle = Selector.GetHandle ("setDisplayTrust:");

private const string selSetEditableTrust_ = "setEditableTrust:";
static readonly IntPtr selSetEditableTrust_Handle = Selector.GetHandle ("setEditableTrust:");

private const string selSetPolicies_ = "setPolicies:";
static readonly IntPtr selSetPolicies_Handle = Selector.GetHandle ("setPolicies:");

private const string selSetPoliciesDisclosed_ = "setPoliciesDisclosed:";
static readonly IntPtr selSetPoliciesDisclosed_Handle = Selector.GetHandle ("setPoliciesDisclosed:");

/// <summary>
/// Native class handle, looked up by name during type initialization and returned by ClassHandle.
/// </summary>
static readonly IntPtr class_ptr = Class.GetHandle ("SFCertificateView");

/// <summary>
/// Passing NSObjectFlag.Empty stops the base class from creating a native object, so
/// InitializeHandle attaches the result of init exactly once.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Advanced)]
[Export ("init")]
public SFCertificateView (): base (NSObjectFlag.Empty)
{
// True only when the runtime type is declared in this assembly, in which case messages go to the
// object itself; a subclass from another assembly gets false and is routed through SuperHandle.
IsDirectBinding = (this.GetType ().Assembly == API.Messaging.this_assembly);
if (IsDirectBinding) {
InitializeHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
} else {
InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
}
}

/// <summary>
/// Restores the view from an archive; coder must not be null, because its Handle is read before the
/// message is sent.
/// </summary>
[DesignatedInitializer]
[EditorBrowsable(EditorBrowsableState.Advanced)]
[Export ("initWithCoder:")]
public SFCertificateView (NSCoder coder): base (NSObjectFlag.Empty)
{
IsDirectBinding = (this.GetType ().Assembly == API.Messaging.this_assembly);
if (IsDirectBinding) {
InitializeHandle (API.Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
} else {
InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
}
}

/// <summary>
/// Used by subclasses that do their own native initialization; no message is sent here and only the
/// binding mode is computed.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Advanced)]
public SFCertificateView (NSObjectFlag t): base (t)
{
IsDirectBinding = (this.GetType ().Assembly == API.Messaging.this_assembly);
}

/// <summary>
/// Wraps a native object whose pointer is already known; no init message is sent.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Advanced)]
public SFCertificateView (IntPtr handle): base (handle)
{
IsDirectBinding = (this.GetType ().Assembly == API.Messaging.this_assembly);
}

public override IntPtr ClassHandle { get { return class_ptr; } }

/// <summary>
/// Sends saveTrustSettings with no arguments; no managed field is touched, so whatever it stores
/// lives on the native side.
/// </summary>
[Export ("saveTrustSettings")]
public virtual void SaveTrustSettings ()
{
if (IsDirectBinding) {
API.Messaging.void_objc_msgSend (this.Handle, selSaveTrustSettingsHandle);
} else {
API.Messaging.void_objc_msgSendSuper (this.SuperHandle, selSaveTrustSettingsHandle);
}
}

/// <summary>
/// The binding offers no setter for DetailsDisplayed; this method passes the bool straight to
/// setDisplayDetails:.
/// </summary>
[Export ("setDisplayDetails:")]
public virtual void SetDisplayDetails (bool displayed)
{
if (IsDirectBinding) {
API.Messaging.void_objc_msgSend_bool (this.Handle, selSetDisplayDetails_Handle, displayed);
} else {
API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetDisplayDetails_Handle, displayed);
}
}

/// <summary>
/// Pairs by name with the read-only IsTrustDisplayed and forwards the flag unchanged to
/// setDisplayTrust:.
/// </summary>
[Export ("setDisplayTrust:")]
public virtual void SetDisplayTrust (bool displayed)
{
if (IsDirectBinding) {
API.Messaging.void_objc_msgSend_bool (this.Handle, selSetDisplayTrust_Handle, displayed);
} else {
API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetDisplayTrust_Handle, displayed);
}
}

/// <summary>
/// Pairs by name with the read-only IsEditable and forwards the flag unchanged to
/// setEditableTrust:.
/// </summary>
[Export ("setEditableTrust:")]
public virtual void SetEditableTrust (bool editable)
{
if (IsDirectBinding) {
API.Messaging.void_objc_msgSend_bool (this.Handle, selSetEditableTrust_Handle, editable);
} else {
API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetEditableTrust_Handle, editable);
}
}

/// <summary>
/// Read and written as a raw pointer: no managed wrapper is built, so the caller decides how to
/// wrap it, and the setter sends a zero pointer unchanged.
/// </summary>
public virtual IntPtr Certificate {
[Export ("certificate")]
get {
if (IsDirectBinding) {
return API.Messaging.IntPtr_objc_msgSend (this.Handle, selCertificateHandle);
} else {
return API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selCertificateHandle);
}
}
[Export ("setCertificate:")]
set {
if (IsDirectBinding) {
API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetCertificate_Handle, value);
} else {
API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetCertificate_Handle, value);
}
}
}
/// <summary>
/// Unlike the Set methods above, this flag has both a getter and a setter, and each maps to its own
/// selector.
/// </summary>
public virtual bool DetailsDisclosed {
[Export ("detailsDisclosed")]
get {
if (IsDirectBinding) {
return API.Messaging.bool_objc_msgSend (this.Handle, selDetailsDisclosedHandle);
} else {
return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selDetailsDisclosedHandle);
}
}
[Export ("setDetailsDisclosed:")]
set {
if (IsDirectBinding) {
API.Messaging.void_objc_msgSend_bool (this.Handle, selSetDetailsDisclosed_Handle, value);
} else {
API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetDetailsDisclosed_Handle, value);
}
}
}
/// <summary>
/// Read-only here; the getter sends detailsDisplayed and returns the native bool as-is.
/// </summary>
public virtual bool DetailsDisplayed {
[Export ("detailsDisplayed")]
get {
if (IsDirectBinding) {
return API.Messaging.bool_objc_msgSend (this.Handle, selDetailsDisplayedHandle);
} else {
return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selDetailsDisplayedHandle);
}
}
}
/// <summary>
/// Read-only here; the only related write call in this class is SetEditableTrust.
/// </summary>
public virtual bool IsEditable {
[Export ("isEditable")]
get {
if (IsDirectBinding) {
return API.Messaging.bool_objc_msgSend (this.Handle, selIsEditableHandle);
} else {
return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selIsEditableHandle);
}
}
}
/// <summary>
/// Read-only here; the only related write call in this class is SetDisplayTrust.
/// </summary>
public virtual bool IsTrustDisplayed {
[Export ("isTrustDisplayed")]
get {
if (IsDirectBinding) {
return API.Messaging.bool_objc_msgSend (this.Handle, selIsTrustDisplayedHandle);
} else {
return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selIsTrustDisplayedHandle);
}
}
}
/// <summary>
/// Like Certificate, this passes a raw pointer in both directions, and no conversion to a managed
/// collection is done.
/// </summary>
public virtual IntPtr Policies {
[Export ("policies")]
get {
if (IsDirectBinding) {
return API.Messaging.IntPtr_objc_msgSend (this.Handle, selPoliciesHandle);
} else {
return API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selPoliciesHandle);
}
}
[Export ("setPolicies:")]
set {
if (IsDirectBinding) {
API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetPolicies_Handle, value);
} else {
API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetPolicies_Handle, value);
}
}
}
/// <summary>
/// Getter and setter follow the same direct-or-super branch as every other member, so both honour
/// IsDirectBinding.
/// </summary>
public virtual bool PoliciesDisclosed {
[Export ("policiesDisclosed")]
get {
if (IsDirectBinding) {
return API.Messaging.bool_objc_msgSend (this.Handle, selPoliciesDisclosedHandle);
} else {
return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selPoliciesDisclosedHandle);
}
}
[Export ("setPoliciesDisclosed:")]
set {
if (IsDirectBinding) {
API.Messaging.void_objc_msgSend_bool (this.Handle, selSetPoliciesDisclosed_Handle, value);
} else {
API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetPoliciesDisclosed_Handle, value);
}
}
}
} 
}
