/*
 * Stores the localization key of the hint that SkinMenu shows for this helmet button.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinHelmButton : MonoBehaviour
{
    public string m_tipTextId = string.Empty;
}
