using UnityEngine;

public class Suggest
{
    public string[] SuggestCompanyPrefixKeys;
    public string[] SuggestCompanyAffixKeys;

    void Start()
    {
        SuggestCompanyAffixKeys = new string[] { string.Empty, "GmbH", "CoKG" };
        SuggestCompanyPrefixKeys = new string[] { "Aperture", "HaulHome", "Tazers", "DeliveryDevils" };
    }
}
