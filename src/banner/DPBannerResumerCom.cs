/*
 * Passes app resumes, OnApplicationPause with false, to the banner manager's one-day reload check.
 */
using UnityEngine;

public class DPBannerResumerCom : MonoBehaviour
{
    public CDPBannerMgr bannerMgr = null;

	void Start()
	{
	
	}

	void Update()
	{
	
	}

    void OnApplicationPause(bool pause)
    {
        if (pause == false && bannerMgr != null)
        {
            bannerMgr._onApplicationResume();
        }
    }
}
