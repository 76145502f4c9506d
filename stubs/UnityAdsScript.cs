// Stands in for the game's ads script. Ads are not rebuilt and nothing calls it: an empty component.
using UnityEngine;

public class UnityAdsScript : MonoBehaviour { }
