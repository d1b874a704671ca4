/*
 * Drives a fossil radar. TryFindFossils gathers every OisterDiscoverable and opts into periodic
 * updates at checkInterval. Each tick, the first listed fossil within distanceCheck of the current
 * tiny gets the radar, but only if save data shows a quantity above zero for that fossil's
 * identity; otherwise the radar is hidden. Collected or dematerialized fossils leave the list, and
 * an empty list hides the radar. A separate panel lists fixed fossil signatures with "collected /
 * unlock" counts and is toggled through canvas alpha.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FossilRadarManager : TiniesObjectUpdateOptIn
{
    [Header("Refs")]
    private BrainCritterTiny player;
    [SerializeField] private UIFossilRadar uiRadar;
    [SerializeField] private List<OisterDiscoverable> fossilsList;

    /// <summary>
    /// Checked by TryFindFossils, so the list is not re-gathered while the radar is shown.
    /// </summary>
    [SerializeField, ReadOnly] private bool radarIsActive = false;

    [SerializeField][ReadOnly] private OisterDiscoverable nearestFossil;

    [Header("Parameters")]
    [SerializeField] private float distanceCheck = 50f;
    /// <summary>
    /// Passed to optin_update as the update interval.
    /// </summary>
    [SerializeField] private uint checkInterval = 30u;

    [Header("Inventor")]
    [SerializeField] CanvasGroup canvasGroup;

    /// <summary>
    /// The three arrays are read in parallel by index in DisplayNearInventor, so images and counts
    /// need at least as many entries as signatures.
    /// </summary>
    [SerializeField] private SignatureEncyclopedia[] fossilSignatures;
    [SerializeField] private Image[] fossilImages;
    [SerializeField] private TextMeshProUGUI[] fossilCounts;

    protected override void optiUpdate()
    {
        base.optiUpdate();

        // With no fossils left, the tick does nothing and the radar keeps its last state.
        if(fossilsList.Count > 0)
        TryDisplayFossilRadar();
    }

    [ContextMenu("Find Fossils")]
    public void TryFindFossils()
    {
        // While the radar is showing, the list and the update subscription are left untouched.
        if (radarIsActive )
            return;

        GetFossilsList();

        optin_update(checkInterval);
    }

    public void UpdateFossilCount(OisterDiscoverable fossil)
    {
        if (fossil == null)
            return;


        uiRadar.UpdateFossilCount(fossil);

        // Emptying the list here hides the radar. Unlike OnFossilDemat, it does not call
        // optout_update or clear nearestFossil.
        fossilsList.Remove(fossil);

        if(fossilsList.Count == 0)
        {
            radarIsActive = false;
            uiRadar.HideRadar();
        }
        
    }

    public void OnFossilDemat(OisterDiscoverable fossil)
    {
        fossilsList.Remove(fossil);
 
        if (fossilsList.Count == 0)
        {
            // Stops periodic updates once no fossils remain; a later TryFindFossils opts back in.
            optout_update();
            radarIsActive = false;
            uiRadar.HideRadar();
            nearestFossil = null;
        }
    }

    void GetFossilsList()
    {
        fossilsList = TinyFacebook.getList<OisterDiscoverable>();        
    }


    private void TryDisplayFossilRadar()
    {  
        // Takes the first fossil in range in list order, not the closest one. If a fossil 40 units
        // away precedes one 10 units away, the 40-unit one is chosen.
        nearestFossil = GetNearbyFossil();

        bool bHasFossil = false;
        if(nearestFossil != null)
        {
            EncyclopedicData fossilData = SaveViewEncyclopedia.GetData(nearestFossil.GetSignature().Identity);
            if(fossilData != null)
            {
                // The radar appears only for fossils whose saved quantity is already above zero;
                // missing save data counts as none.
                bHasFossil = fossilData.quantity > 0;
            }
            else
            {
                bHasFossil = false;
            }
        }

        if(nearestFossil != null && bHasFossil)
        {
            radarIsActive = true;
            uiRadar.DisplayRadar(nearestFossil);
        }
        else
        {
            radarIsActive = false;
            uiRadar.HideRadar();
        }
    }

    public OisterDiscoverable GetNearbyFossil()
    {
        foreach (OisterDiscoverable fossil in fossilsList)
        {
            if (FossilIsNear(fossil))
                return fossil;
        }
        return null;
    }

    public bool FossilIsNear(OisterDiscoverable fossil)
    {
        player = TinySelector.instance.getCurrentTiny();

        if (fossil == null || player == null)
            return false;

        // Strictly less than distanceCheck (50 by default), measured with Vector2.Distance.
        return Vector2.Distance(fossil.position, player.position) < distanceCheck;
    }


    public void DisplayNearInventor()
    {
        canvasGroup.alpha = 1;
        for (int i =0; i < fossilSignatures.Length;i++)
        {
            fossilImages[i].sprite = fossilSignatures[i].ui.getDefaultIcon();
            var data = SaveViewEncyclopedia.GetData(fossilSignatures[i].Identity);
            if (data != null)
            {
                // A quantity of 2 with an unlockQuantity of 5 reads "2 / 5".
                fossilCounts[i].SetText(data.quantity.ToString() + " / " + fossilSignatures[i].unlockQuantity.ToString());
            }
            else
            {
                // With no save data, the count reads as zero, e.g. "0 / 5".
                fossilCounts[i].SetText(0.ToString() + " / " + fossilSignatures[i].unlockQuantity.ToString());
            }
        }
        uiRadar.DisplayInventorReminder();
    }

    public void HideNearInventor()
    {
        // Hides the panel through alpha only; its objects stay active.
        canvasGroup.alpha = 0;
        uiRadar.HideInventorReminder();
    }
}
