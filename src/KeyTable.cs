using System;
using UnityEngine;

/// <summary>
/// Names of KeyCode as the save file's keyConfig holds them; a name it doesn't know gives KeyCode.None.
/// </summary>
public class KeyTable
{
    public KeyCode GetKeyCode(string keyString)
    {
        KeyCode keyCode;
        if (keyString != null && Enum.TryParse(keyString, false, out keyCode) && Enum.IsDefined(typeof(KeyCode), keyCode) && keyCode.ToString() == keyString)
        {
            return keyCode;
        }
        return KeyCode.None;
    }

    public string GetKeyString(KeyCode keyCode)
    {
        return keyCode.ToString();
    }
}
