/*
 * Fills two fixed word lists for suggested company names, prefixes and affixes, when an instance
 * is constructed.
 */
using UnityEngine;

public class Suggest
{
    public string[] SuggestCompanyPrefixKeys;
    public string[] SuggestCompanyAffixKeys;

    public Suggest()
    {
        Start();
    }

    /// <summary>
    /// Suggest is not a MonoBehaviour, so Unity never calls this method. The constructor calls it
    /// instead.
    /// </summary>
    void Start()
    {
        SuggestCompanyAffixKeys = new string[] { string.Empty, "GmbH", "CoKG" };
        SuggestCompanyPrefixKeys = new string[] { "Aperture", "HaulHome", "Tazers", "DeliveryDevils" };
    }
}
