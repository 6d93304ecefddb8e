using System.Collections;
using UnityEngine;

/// <summary>
/// A label widget of which the scene holds one, T: Set shows a text, DoHide hides it, SetDuration
/// shows it and hides it after that many seconds. Its object stays active; the label is what shows
/// or hides.
/// </summary>
[RequireComponent(typeof(UILabel))]
public abstract class UITextWidget<T> : MonoBehaviour where T : UITextWidget<T>
{
    protected static T _instance;

    UILabel _label;
    IEnumerator _hideCoroutine;

    protected virtual void Awake()
    {
        _instance = (T)this;
        _label = GetComponent<UILabel>();
        _label.enabled = false;
    }

    public static void Set(string text)
    {
        SetDuration(text, 0f);
    }

    public static void SetDuration(string text, float duration)
    {
        if (_instance == null)
            return;
        _instance.StopHideCoroutine();
        _instance._label.text = text;
        _instance._label.enabled = true;
        if (duration > 0f)
        {
            _instance._hideCoroutine = _instance.HideCoroutine(duration);
            _instance.StartCoroutine(_instance._hideCoroutine);
        }
    }

    public static void DoHide()
    {
        if (_instance == null)
            return;
        _instance.StopHideCoroutine();
        _instance._label.enabled = false;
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
