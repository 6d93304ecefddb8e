using System.Collections;
using UnityEngine;

/// <summary>
/// A label widget: shows a text, hides it, or shows it for some seconds. Its object stays active;
/// the label is what shows or hides.
/// </summary>
[RequireComponent(typeof(UILabel))]
public abstract class UITextWidget : MonoBehaviour
{
    UILabel _label;
    IEnumerator _hideCoroutine;

    protected virtual void Awake()
    {
        _label = GetComponent<UILabel>();
        _label.enabled = false;
    }

    protected void ShowText(string text, float duration)
    {
        StopHideCoroutine();
        _label.text = text;
        _label.enabled = true;
        if (duration > 0f)
        {
            _hideCoroutine = HideCoroutine(duration);
            StartCoroutine(_hideCoroutine);
        }
    }

    protected void HideLabel()
    {
        StopHideCoroutine();
        _label.enabled = false;
    }

    void StopHideCoroutine()
    {
        if (_hideCoroutine != null)
            StopCoroutine(_hideCoroutine);
        _hideCoroutine = null;
    }

    IEnumerator HideCoroutine(float duration)
    {
        yield return new WaitForSeconds(duration);
        _label.enabled = false;
    }
}
