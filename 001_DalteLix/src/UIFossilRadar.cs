/*
 * Fossil radar panel that shows a fossil's icon and its collected count over the unlock quantity,
 * driving the animator's "visible" and "countUp" flags. DisplayRadar and HideRadar open and close
 * the panel, and UpdateFossilCount plays a timed count-up before hiding it.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIFossilRadar : TinyObjectUi
{
    [Header("Visual")]
    public Animator controller;
    [SerializeField] private Image fossilImage;
    [SerializeField] private TextMeshProUGUI fossilCount;

    public void DisplayRadar(OisterDiscoverable fossil)
    {
        show();
        UpdateFossilTxtAndIcon(fossil.GetSignatureEncyclo());
        controller.SetBool("visible", true);
    }

    public void HideRadar()
    {
        // The animator flag is set before hide deactivates the object.
        controller.SetBool("visible", false);
        hide();
    }

    public void DisplayInventorReminder()
    {
        show();
    }

    public void HideInventorReminder()
    {
        hide();
    }

    public Coroutine UpdateFossilCount(OisterDiscoverable fossil)
    {
        show();

        // The returned Coroutine lets a caller yield until the sequence ends, about 1.5 seconds
        // later.
        return StartCoroutine(UpdateFossilCountRoutine(fossil));
    }

    private IEnumerator UpdateFossilCountRoutine(OisterDiscoverable fossil)
    {
        UpdateFossilTxtAndIcon(fossil.GetSignatureEncyclo());

        yield return new WaitForSeconds(0.1f);

        controller.SetBool("countUp", true);

        yield return new WaitForSeconds(0.4f);

        controller.SetBool("countUp", false);

        yield return new WaitForSeconds(1);

        hide();
    }

    private void UpdateFossilTxtAndIcon(SignatureEncyclopedia fossil)
    {
        fossilImage.sprite = fossil.ui.getDefaultIcon();

        // Without saved data the count is 0; for an unlock quantity of 10 the text reads "0 / 10".
        EncyclopedicData data = SaveViewEncyclopedia.GetData(fossil.Identity);
        if (data != null)
        {
            fossilCount.SetText(data.quantity + " / " + fossil.unlockQuantity);
        }
        else
        {
            fossilCount.SetText(0 + " / " + fossil.unlockQuantity);
        }
    }
}
