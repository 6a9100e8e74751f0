/*
 * A serializable entry pairing per-platform localization keys with an app name.
 */
using System;

[Serializable]
public class LocalizeAppName
{
    public string AndroidKey;
    public string IosKey;
    public string AppName;
}
