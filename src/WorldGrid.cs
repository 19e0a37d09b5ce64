/*
 * Concrete grid component type held by the configuration's World_Grid setting.
 */
using UnityEngine;
using DynamicLoadingKit;

public class WorldGrid : WorldGridBase {
}
