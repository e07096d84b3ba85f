/*
 * Swaps an Image between an on sprite and an off sprite according to a boolean model field,
 * passing _default to the model lookup.
 */
using ZalmeNo;
using ZalmeNo.Base;
using UnityEngine;
using UnityEngine.UI;

public class UIImageOnOffBind : MonoBehaviourLight
{
    [SerializeField] private string _field;
    [SerializeField] private bool _default;
    [SerializeField] private Image _image;
    [SerializeField] private Sprite _on;
    [SerializeField] private Sprite _off;

    private void Start()
    {
        if (_image == null)
            _image = GetComponent<Image>();
        
        Model.EventManager.AddAction(Constants.OnChanged(_field), OnChange);
        // Draws the current value once, without waiting for a change event.
        OnChange();
    }

    private void OnDestroy()
    {
        Model.EventManager.RemoveAction(Constants.OnChanged(_field), OnChange);
    }

    private void OnChange()
    {
        _image.sprite = Model.GetBool(_field, _default) ? _on : _off;
    }
}
