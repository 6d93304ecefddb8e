using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A message box: a decision with OK and Cancel buttons, or a small message with OK alone. A press
/// (OnOkClick, OnCancelClick) hides the box and runs that button's callback.
/// </summary>
public class UIMessageBox : UIPanel<UIMessageBox>
{
    public UILabel messageLabel;
    public UILabel okLabel;
    public UILabel cancelLabel;
    public GameObject cancelButtonGO;

    UnityAction _onOk;
    UnityAction _onCancel;

    public static void ShowDecisionBox(string message, string okText, UnityAction onOk, string cancelText, UnityAction onCancel)
    {
        if (_instance == null)
            return;
        _instance.Show(message, okText, onOk);
        _instance.cancelLabel.text = cancelText;
        _instance._onCancel = onCancel;
        _instance.cancelButtonGO.SetActive(true);
    }

    public static void ShowSmallMessageBox(string message, UnityAction onOk)
    {
        if (_instance == null)
            return;
        _instance.Show(message, StringHelper.Localize("OK"), onOk);
        _instance._onCancel = null;
        _instance.cancelButtonGO.SetActive(false);
    }

    void Show(string message, string okText, UnityAction onOk)
    {
        messageLabel.text = message;
        okLabel.text = okText;
        _onOk = onOk;
        gameObject.SetActive(true);
    }

    public void OnOkClick()
    {
        Close(_onOk);
    }

    public void OnCancelClick()
    {
        Close(_onCancel);
    }

    void Close(UnityAction callback)
    {
        _onOk = null;
        _onCancel = null;
        gameObject.SetActive(false);
        if (callback != null)
            callback();
    }
}
