using UnityEngine;

/// <summary>
/// Held by RobotManager; nothing calls it, so it has no behaviour of its own.
/// </summary>
public class TileManager : MonoBehaviour
{
}
