/*
 * Runs one purchase check through the plugin. onStart starts it once, and process polls the
 * result. On success it drains the purchased ids and maps them to indices in the user config's
 * purchases list.
 */
using System.Collections;
using UnityEngine;

public class PurchasesLoader
{
	enum E_STATE
	{
		NONE,

		CHECKING,
		DONE,
	}

	ArrayList list = new ArrayList();
	int[] buttonIds;
	E_STATE state;

	public PurchasesLoader()
	{
		state = E_STATE.NONE;
	}

	public void onStart()
	{
		if (state == E_STATE.NONE)
		{
            Plugins.getPurs().checkPurchases();
			state = E_STATE.CHECKING;
		}
	}

	public void process()
	{
		if (state == E_STATE.CHECKING)
		{
            if (Plugins.getPurs().getResult() == E_RESULT.SUCCESS)
			{
                string pureId;
                // Drains ids until the plugin returns null or an empty string.
                while ((pureId = Plugins.getPurs().robPurchases()) != null && pureId.Length > 0)
                {
                    list.Add(pureId);
                }

                if (list.Count > 0)
                {
                    // Indices follow the config order, not the purchase order. Ids matching no
                    // config entry leave trailing entries at 0.
                    int n = 0;
                    buttonIds = new int[list.Count];
                    for (int i = 0; i < Config.getUserConfig().purchases.Length; ++i)
                    {
                        for (int j = 0; j < list.Count; ++j)
                        {
                            if (Config.getUserConfig().purchases[i].id == (string)list[j])
                            {
                                buttonIds[n] = i;
                                ++n;
                            }
                        }
                    }
                }

                state = E_STATE.DONE;
			}
            else if (Plugins.getPurs().getResult() == E_RESULT.FAIL)
			{
				state = E_STATE.DONE;
			}
		}
	}

	public int[] getButtonsIds()
	{
		if (buttonIds == null)
		{
			// Returned when the check failed or found no purchases.
			return new int[] {0, 1, 2, 3};
		}
		return buttonIds;
	}

	public bool isDone()
	{
		return (state == E_STATE.DONE);
	}
}
