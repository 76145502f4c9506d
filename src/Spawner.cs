using UnityEngine;

/// <summary>
/// Lays copies of its piece along the way ahead of its target, every step units, up to distance ahead.
/// </summary>
public class Spawner : MonoBehaviour
{
    [SerializeField] private GameObject piece;
    [SerializeField] private Transform target;
    [SerializeField] private float distance = 10;
    [SerializeField] private float step = 10;
    private float spawnedTo;

    void Start()
    {
        spawnedTo = target.position.z;
    }

    void Update()
    {
        while (spawnedTo < target.position.z + distance)
        {
            spawnedTo += step;
            Instantiate(piece, new Vector3(target.position.x, piece.transform.position.y, spawnedTo), Quaternion.identity);
        }
    }

    public void IncreaseDistance(float d)
    {
        distance += d;
    }
}
