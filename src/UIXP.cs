/*
 * Shows the player's XP on a label as "current / required", or "MAX LEVEL" once the saved level
 * reaches the maximum. On the score screen, each UpdatedXp event animates the number from the
 * previous to the new XP in steps of about a twentieth of the gain, one step per frame. On other
 * screens the label just reloads the saved XP. Re-enabling the score screen stops any running
 * animation and shows the saved value.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class UIXP : MonoBehaviour
{
    public UIScreen uiScreen;

    private UILabel label;
    private Coroutine coroutine1, coroutine2;
    private StringBuilder str;

    void Awake()
    {
        label = GetComponent<UILabel>();    
        str = new StringBuilder();
        EventManager.UpdatedXp += updatedXpHandler;
        updateXp();
    }

    void OnDestroy()
    {
        EventManager.UpdatedXp -= updatedXpHandler;
    }

    void OnEnable()
    {        
        if (uiScreen == UIScreen.Score)
        {
            // Stops leftover animations from an earlier showing so they don't overwrite the
            // freshly loaded value.
            resetCoroutine();
        } else
        {
            updateXp();
        }
    }

    void updatedXpHandler(object sender, UpdatedXpEventArgs e)
    {
        if (uiScreen == UIScreen.Score)
        {
            if (e.ReachedNextLevel)
            {
                if (e.ReachedMaxLevel)
                {
                    // Step is a twentieth of the gain, rounded up: prev 100, current 150 gives
                    // step 3, showing 100, 103, … 148 over 17 frames, then 150.
                    coroutine1 = StartCoroutine(lerpUpdateXp(Mathf.CeilToInt(e.PrevXP), Mathf.CeilToInt(e.CurrentXP), Mathf.CeilToInt((e.CurrentXP - e.PrevXP) / 20f)));
                }
                else
                {
                    // On a level-up the count first fills to Database.RequiredXP, then restarts
                    // from zero up to the carried-over XP.
                    StartCoroutine(doubleUpdateXp(Mathf.CeilToInt(e.PrevXP), Mathf.CeilToInt(e.CurrentXP)));
                }
            }
            else
            {
                coroutine1 = StartCoroutine(lerpUpdateXp(Mathf.CeilToInt(e.PrevXP), Mathf.CeilToInt(e.CurrentXP), Mathf.CeilToInt((e.CurrentXP - e.PrevXP) / 20f)));
            }
        } else
        {
            updateXp();
        }        
    }

    void updateXp()
    {
        setStr(Mathf.CeilToInt(Database.LoadXP()));
    }

    IEnumerator lerpUpdateXp(int prevXP, int currentXP, int delta)
    {        
        int xp = prevXP;

        // A zero step would never advance the loop; for example, currentXP 15 passed from
        // doubleUpdateXp gives 15 / 20 = 0.
        if (delta == 0) {
            delta = 1;
        }

        while (xp < currentXP){
            setStr(xp);

            xp += delta;            
            // One frame per step.
            yield return 0;            
        }

        // The last step can overshoot, so the exact target is written at the end.
        setStr(currentXP);
    }

    IEnumerator doubleUpdateXp(int prevXP, int currentXP)
    {        
        coroutine1 = StartCoroutine(lerpUpdateXp(prevXP, Mathf.CeilToInt(Database.RequiredXP), Mathf.CeilToInt((Database.RequiredXP - prevXP) / 20f)));
        // Waits for the first pass to finish before starting the count from zero.
        yield return coroutine1;
        coroutine2 = StartCoroutine(lerpUpdateXp(0, currentXP, currentXP / 20));
    }

    void resetCoroutine()
    {
        updateXp();
        if (coroutine1 != null)
        {
            StopCoroutine(coroutine1);
            coroutine1 = null;
        }
        if (coroutine2 != null)
        {
            StopCoroutine(coroutine2);
            coroutine2 = null;
        }
    }

    void setStr(int currentXP)
    {
        // The level is read from Database on every call, so at the maximum level the XP argument
        // is ignored.
        if (Database.LoadLevelXP() < Database.MaxLevelXP)
        {
            clearStr();
            str.Append(currentXP);
            str.Append(" / ");
            str.Append(Mathf.CeilToInt(Database.RequiredXP));
            label.text = str.ToString();
        }
        else
        {
            label.text = "MAX LEVEL";
        }
    }

    void clearStr()
    {
        if (str != null)
        {
            // Clears the buffer so the builder is reused instead of allocated per frame.
            str.Length = 0;
        }
    }
}
