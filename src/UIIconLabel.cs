/*
 * Wraps the UILabel on the same object, caching it on first use, and lets subclasses set its text
 * from an int or string and optionally show a named icon sprite. Init runs from both Awake and
 * Set, so the label is found even if Set comes first.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UIIconLabel : MonoBehaviour
{
    [Tooltip("Coins/gems icon, leave empty if no need to change")] [SerializeField] protected UISprite _iconSprite;

    protected UILabel _label;

    protected virtual void Awake()
    {
        Init();
    }

    protected virtual void Init()
    {
        if (_label == null) _label = GetComponent<UILabel>();
    }

    protected virtual void Set()
    {
        Init();
    }
    protected virtual void SetLabel(int value)
    {
        _label.text = value.ToString();
    }

    protected virtual void SetLabel(string txt)
    {
        _label.text = txt;
    }

    protected virtual void SetIcon(string spriteName = "")
    {
        if (_iconSprite != null)
        {
            // A null or empty name hides the icon rather than assigning a blank sprite name.
            if (string.IsNullOrEmpty(spriteName))
            {
                _iconSprite.enabled = false;
                return;
            }

            _iconSprite.enabled = true;
            _iconSprite.spriteName = spriteName;
        }
    }
}
