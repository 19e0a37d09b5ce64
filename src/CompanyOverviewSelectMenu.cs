/*
 * Menu with no members of its own; it behaves exactly as MenuBase.
 */
using UnityEngine;

public class CompanyOverviewSelectMenu : MenuBase
{
}
