// Stands in for Stan's Assets Android Native's permission names (global AN_Permission).
public enum AN_Permission
{
    WRITE_EXTERNAL_STORAGE
}
