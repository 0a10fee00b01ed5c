// Stands in for Stan's Assets Android Native's answer to a permission request (global
// AN_GrantPermissionsResult): the state of each requested permission.
using System.Collections.Generic;

public class AN_GrantPermissionsResult
{
    public AN_GrantPermissionsResult(Dictionary<AN_Permission, AN_PermissionState> requestedPermissionsState)
    {
        RequestedPermissionsState = requestedPermissionsState;
    }

    public Dictionary<AN_Permission, AN_PermissionState> RequestedPermissionsState { get; private set; }
}
