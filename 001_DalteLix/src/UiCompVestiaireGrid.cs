/*
 * Marks each cell consumed or available according to whether the wheel's team holds its signature,
 * then keeps the grid selected only while some cell is free.
 */
using DalteLix.UIComponent;

public class UiCompVestiaireGrid : UIComponentGrid
{
    public void evalAvailability(UiCompVestiaireWheel wheel)
    {
        int childCount = ChildCount();
        int availableCount = childCount;
        for (int i = 0; i < childCount; i++)
        {
            UiCompVesitaireGridCell grid = GetChildAt(i) as UiCompVesitaireGridCell;
            if (wheel.hasSignature(grid.signature))
            {
                grid.setConsumed();
                availableCount--;
            }
            else
            {
                grid.setAvailableForSelection();
            }
        }
        // For example, with 4 cells whose signatures are all in the team, availableCount ends at 0
        // and the grid is deselected.
        if (availableCount <= 0)
        {
            Deselect();
        }
        else if (!Selected)
        {
            Select();
        }
    }
}
