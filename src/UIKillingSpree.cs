/*
 * Shows a localized killing-spree title on the label of the same object and plays its animation;
 * Set maps a kill count to a title.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UIKillingSpree : MonoBehaviour {

    private static UIKillingSpree _instance;

    UILabel _label;
    Animation _anim;

    static string[] TITLE_KILLING_SPREE = { "First Blood", string.Empty, "Killing Spree", "Dominating", "Mega Kill", "Unstoppable", "Wicked Sick", "Monster Kill", "Godlike", "Beyond Godlike" };

    void Awake() {
        _instance = this;

        _label = GetComponent<UILabel>();
        _anim = GetComponent<Animation>();

        _label.enabled = false;
    }

    public static void Set(int kills) {
        // The index is kills - 1, so 1 gives "First Blood" and 3 gives "Killing Spree". Counts
        // above the table length use the last title. kills must be at least 1.
        string title = kills > TITLE_KILLING_SPREE.Length ? TITLE_KILLING_SPREE[TITLE_KILLING_SPREE.Length - 1] : TITLE_KILLING_SPREE[kills - 1];

        // don't display title of 2 kills
        if (!string.IsNullOrEmpty(title)) {
            _instance._label.text = StringHelper.Localize(title);
            _instance._anim.Play();
        }
    }
}
