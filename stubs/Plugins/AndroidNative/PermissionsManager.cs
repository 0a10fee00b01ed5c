// Stands in for Stan's Assets Android Native's runtime permissions (global PermissionsManager),
// used by AndroidPlatformManager's permission step. Headless there is no user to ask: the
// permissions are held, and a request answers GRANTED for each permission asked.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

public class PermissionsManager : Singleton<PermissionsManager>
{
    public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted;

    public static bool IsPermissionGranted(AN_Permission permission)
    {
        return true;
    }

    /// <summary>False: a permission is never denied here, so there is no rationale to show.</summary>
    public static bool ShouldShowRequestPermission(AN_Permission permission)
    {
        return false;
    }

    /// <summary>Answers at once through ActionPermissionsRequestCompleted, every one granted.</summary>
    public void RequestPermissions(params AN_Permission[] permissions)
    {
        var states = new Dictionary<AN_Permission, AN_PermissionState>();
        foreach (AN_Permission permission in permissions)
        {
            states[permission] = AN_PermissionState.GRANTED;
        }
        Action<AN_GrantPermissionsResult> handler = ActionPermissionsRequestCompleted;
        if (handler != null)
        {
            handler(new AN_GrantPermissionsResult(states));
        }
    }
}
