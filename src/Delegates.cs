/// <summary>
/// Callbacks shared by the zoom paths, the web protocols and the version checker.
/// </summary>

// A zoom path has ended.
public delegate void DefaultDelegate();

// A web protocol has succeeded or failed with this error code.
public delegate void OnResponseDelegate(int nError);

// A request has finished: bError, and the answer text (or the error).
public delegate void OnResultDelegate(bool bError, string result);

// The version checker's integrity check has finished.
public delegate void ResultDelegate(bool bResult);
