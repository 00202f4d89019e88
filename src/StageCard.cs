/*
 * Shows one stage's lock state and stars from StageManager. When clicked, it loads that stage's
 * scene after a half-second fade to black, unless the stage is locked.
 */
using UnityEngine;
using System.Collections;

public class StageCard : MonoBehaviour
{
    public int stageNumber;
    public GameObject[] stars;
    /// <summary>
    /// 0 : Lock, 1 : Play, 2 : Clear
    /// </summary>
    public GameObject[] states;
    public GameObject chain;

    public StageData data; 

	// Use this for initialization
	void Start ()
    {
        data = StageManager.instance.getStageData(stageNumber);
        setStar(data.starCount);
        setState(data.state);
	}

    IEnumerator OnClick()
    {
        if(data.state == StageData.State.Lock)
        {
            yield break;
        }
        yield return CameraFade.instance.fade(Color.clear, Color.black, 0.5f);
        Application.LoadLevel("scLevel" + stageNumber);
    }

    void setState(StageData.State state)
    {
        // Turns on only the state object whose index equals the enum value, and the chain shows
        // only for a locked stage.
        for(int i = 0; i < 3; i++)
        {
            states[i].SetActive(i == (int)state);
        }
        chain.SetActive(state == StageData.State.Lock);
    }
    void setStar(int count)
    {
        // Shows the first count stars, so count 2 shows stars 0 and 1. Both arrays need at least
        // three entries.
        for(int i = 0; i < 3; i++)
        {
            stars[i].SetActive(i < count);
        }
    }
}
