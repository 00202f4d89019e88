/*
 * Builds progress data for five stages from PlayerPrefs, keyed by the stage number as text. A
 * singleton, created on first access, serves this data.
 */
using UnityEngine;

public class StageManager : MonoBehaviour
{
    #region Singleton

    private static StageManager gInstance;
    public static StageManager instance
    {
        get
        {
            if(gInstance == null)
            {
                // AddComponent runs Awake at once, so the stage array is filled before the
                // instance is returned.
                gInstance = new GameObject("StageManager").AddComponent<StageManager>();
            }
            return gInstance;
        }
    }

    #endregion
    private StageData[] mDatas;

    void Awake()
    {
        mDatas = new StageData[5];
        for(int i = 0; i < mDatas.Length; i++)
        {
            int stageNumber = i + 1;
            StageData data = new StageData();
            // A saved star count marks the stage Clear. With no saved count (-1), stage 1 is
            // playable, and any other stage is playable only if the previous one is Clear. For
            // example, if stage 1 is saved and stages 2 and 3 are not, stage 2 is Play and stage 3
            // is Lock.
            int starCount = PlayerPrefs.GetInt(stageNumber.ToString(), -1);
            
            data.state = StageData.State.Clear;
            if(starCount < 0)
            {
                if(i != 0)
                {
                    if(mDatas[i - 1].state != StageData.State.Clear)
                    {
                        data.state = StageData.State.Lock;
                    }
                    else
                    {
                        data.state = StageData.State.Play;
                    }
                }
                else
                {
                    data.state = StageData.State.Play;
                }
            }

            data.starCount = starCount < 0 ? 0 : starCount;
            data.stageNumber = stageNumber;
            mDatas[i] = data;
        }
    }

    public StageData getStageData(int stageNumber)
    {
        // Stage numbers are 1-based, from 1 to 5.
        return mDatas[stageNumber - 1];
    }
    public void setStageData(StageData data)
    {
        // Saves only the star count, and mDatas is rebuilt from PlayerPrefs the next time Awake
        // runs.
        PlayerPrefs.SetInt(data.stageNumber.ToString(), data.starCount);
    }
}
