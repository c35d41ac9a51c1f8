/*
 * Sets up the level's scenery by showing one backdrop chosen by level number and scattering three
 * towers horizontally. Add turns on a random decoration object, and GameManager calls it whenever
 * a target slot is filled.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
    public List<GameObject> ObjList;
    public List<GameObject> BgList;
    public List<GameObject> TowerList;

    // Start is called before the first frame update
    void Start()
    {
        // Five levels share a backdrop: level 7 gives 7 / 5 = 1, the second entry.
        BgList[ProgressManager.getCurrentLevelNo() / 5].SetActive(true);
        // The int overload of Random.Range excludes its maximum, so x falls in [-width/2,
        // width/2).
        TowerList[0].transform.localPosition = new Vector2(Random.Range(-Screen.width / 2, Screen.width / 2), TowerList[0].transform.localPosition.y);
        TowerList[1].transform.localPosition = new Vector2(Random.Range(-Screen.width / 2, Screen.width / 2), TowerList[1].transform.localPosition.y);
        TowerList[2].transform.localPosition = new Vector2(Random.Range(-Screen.width / 2, Screen.width / 2), TowerList[2].transform.localPosition.y);
    }

    public void Add()
    {
        int rand = RandomManager.getInt(0, ObjList.Count);
        if (!ObjList[rand].activeSelf)
        {
            ObjList[rand].SetActive(true);
        }
    }

    public void LoadBackground()
    {

    }
}
