/*
 * Empty subclass of DataControllerIcons, so IsGamepad is true for its assets.
 */
using UnityEngine;


public class DataControllerIconsGamepad : DataControllerIcons
{
}
