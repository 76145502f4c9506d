/*
 * Unlocks level-select buttons from saved progress: each child of this object is one level button,
 * and children up to the stored level become interactable and show red stars for the count saved
 * under that level's key.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelsEnabler : MonoBehaviour
{
	int levelmax;
	int stars;
	string levelkey;
	string result;

	public Sprite redStar;


	// Start is called before the first frame update
	void Start()
    {
		// PlayerPrefs.GetInt returns 0 when the key is absent, so a fresh save unlocks only the
		// first button.
		levelmax = PlayerPrefs.GetInt("level");


		EnableButton(levelmax);

	}

	// Update is called once per frame
	void Update()
    {
        
    }

	public void EnableButton(int level)
	{
		for(int i = 0; i < transform.childCount; i++)
		{
			// Inclusive check: a saved level of 2 unlocks children 0, 1 and 2.
			if(i<=level)
			{
				transform.GetChild(i).GetComponent<Button>().interactable = true;

				levelkey = "level"+i;
				stars = PlayerPrefs.GetInt(levelkey);

				// Star images are children 1 to 3 of each button, and any other count leaves the
				// sprites unchanged.
				if(stars == 1)
				{
					transform.GetChild(i).GetChild(1).GetComponent<Image>().sprite = redStar;
				}
				if(stars == 2)
				{
					transform.GetChild(i).GetChild(1).GetComponent<Image>().sprite = redStar;
					transform.GetChild(i).GetChild(2).GetComponent<Image>().sprite = redStar;
				}
				if(stars == 3)
				{
					transform.GetChild(i).GetChild(1).GetComponent<Image>().sprite = redStar;
					transform.GetChild(i).GetChild(2).GetComponent<Image>().sprite = redStar;
					transform.GetChild(i).GetChild(3).GetComponent<Image>().sprite = redStar;
				}
				else
				{
					result = "Not Completed";
				}

			}
		}
	}



}
