using UnityEngine;

/// <summary>
/// The map's lock window. While windowOpened is set the map ignores scrolling and level taps.
/// </summary>
public class LockWindow : MonoBehaviour
{
    public bool windowOpened;
}
