using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scanner: a scan shows the hidden level pieces within ScanRange of ScannerOrigin and hides
/// them again after the player's scan_time. The screen effect itself is left to the renderer.
/// </summary>
public class ScannerEffectDemo : MonoBehaviour
{
    public Transform ScannerOrigin;
    // A purple "Blind" zone cuts the range to 5; a new life sets it back to 55.
    public float ScanRange = 55;
    [SerializeField] private LevelManager levelmanager;
    [SerializeField] private PlayerMovement player;
    [SerializeField] private Text chargesText;

    // The tags that LevelManager.ResetFloor hides.
    private readonly string[] hiddenTags = { "Floor", "Enemy", "Void", "ExitActivator", "Opener" };

    public void UpdateCharges()
    {
        chargesText.text = levelmanager.chargesLeft.ToString();
    }

    /// <summary>
    /// The free scan at the start of each level.
    /// </summary>
    public void LaunchFirstScan()
    {
        StartCoroutine(ScanWorld());
    }

    /// <summary>
    /// The Scan button: spends a charge, if one is left, and scans. The tutorial waits for ispressed.
    /// </summary>
    public void Scan()
    {
        if (levelmanager.chargesLeft <= 0)
            return;
        levelmanager.chargesLeft--;
        levelmanager.ispressed = true;
        UpdateCharges();
        StartCoroutine(ScanWorld());
    }

    // What the scans showed; a newer scan keeps it shown until its own time is over.
    private readonly List<MeshRenderer> shown = new List<MeshRenderer>();
    private int scans;

    private IEnumerator ScanWorld()
    {
        int scan = ++scans;
        foreach (string hiddenTag in hiddenTags)
        {
            foreach (GameObject piece in GameObject.FindGameObjectsWithTag(hiddenTag))
            {
                MeshRenderer meshRenderer = piece.GetComponent<MeshRenderer>();
                if (!meshRenderer.enabled &&
                    Vector3.Distance(piece.transform.position, ScannerOrigin.position) <= ScanRange)
                {
                    meshRenderer.enabled = true;
                    shown.Add(meshRenderer);
                }
            }
        }
        yield return new WaitForSeconds(player.scan_time);
        if (scan != scans)
            yield break;
        foreach (MeshRenderer meshRenderer in shown)
            meshRenderer.enabled = false;
        shown.Clear();
    }
}
