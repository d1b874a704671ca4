/// <summary>
/// UIIngredientSelection picks its grid cell prefab by this value, so the order is the prefab order.
/// </summary>
public enum IngredientType
{
    cereal,
    condiment,
    plant,
    special,
}
