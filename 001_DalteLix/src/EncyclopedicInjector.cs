/*
 * On delayed setup, runs the base setup first, then applies each assigned catalog preset in array
 * order.
 */
using fwp.localizator;

public class EncyclopedicInjector : OisterBase
{
    public CatalogPreset[] catalogs;

    protected override void setupDelayed()
    {
        base.setupDelayed();

        foreach (var catalogPreset in catalogs)
            catalogPreset.apply();
    }
}
