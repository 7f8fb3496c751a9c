using System;
using Perception.Interfaces;

namespace Perception.UserKeys.Scripts
{
  /// <summary>
  /// Handle given to a registered script user. Unregister and Dispose remove the user from the
  /// manager once and then drop both references. Later calls do nothing, and Registered stays
  /// false.
  /// </summary>
  internal sealed class UserRegistrationObject : IUserRegistrationObject, IDisposable
  {
    #region Ctor and Dtor

    internal UserRegistrationObject(IScriptUser user, ScriptManager manager)
    {
      _user = user;
      _manager = manager;
    }

    ~UserRegistrationObject()
    {
      Dispose(false);
    }

    #endregion
    #region IUserRegistrationObject

    /// <summary>
    /// Returns true if regitration is currently valid; false if it has been unregisterd.
    /// </summary>
    public bool Registered
    {
      get
      {
        return _user != null && _manager != null && _manager.IsRegistered(_user);
      }
    }

    /// <summary>
    /// Unregisters the script user object from receiving further notifications.
    /// </summary>
    public void Unregister()
    {
      if (_manager != null && _user != null)
      {
        _manager.UnregisterScriptUser(_user);
      }

      _user = null;
      _manager = null;
    }

    /// <summary>
    /// Unregisters the script user object from receiving further notifications.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the Dispose path calls into the manager. The finalizer path just drops references,
    /// because the manager may already be finalized by then.
    /// </summary>
    private void Dispose(bool bDisposing)
    {
      try
      {
        if (bDisposing)
        {
          Unregister();
        }

        _manager = null;
        _user = null;
      }
      catch { }
    }

    #endregion
    #region Private Member Variables

    private IScriptUser _user;
    private ScriptManager _manager;

    #endregion
  }
}
