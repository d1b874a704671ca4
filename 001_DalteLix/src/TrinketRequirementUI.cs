/*
 * Shows available versus required quantity; for example, 2 available out of 5 gives "x 2/5".
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TrinketRequirementUI : MonoBehaviour
{
    public Image image;
    public TextMeshProUGUI quantitiesText;

    public void SetData(IdentityRequirement req, int availableQuantity)
    {
        quantitiesText.text = "x " + availableQuantity + "/" + req.quantity;
    }
}
