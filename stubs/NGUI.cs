// Stand-in for the NGUI kit: UILabel prints "label <object name>: <text>" when its text changes,
// which is this headless game's screen; UICamera is a plain script.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    string shown = "";
    public string text
    {
        get => shown;
        set
        {
            if (value == shown) return;
            shown = value;
            Console.WriteLine($"label {name}: {value}");
        }
    }
}

public class UICamera : MonoBehaviour { }
