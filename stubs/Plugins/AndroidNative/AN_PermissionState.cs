// Stands in for Stan's Assets Android Native's permission state (global AN_PermissionState); the
// game compares with GRANTED.
public enum AN_PermissionState
{
    GRANTED
}
