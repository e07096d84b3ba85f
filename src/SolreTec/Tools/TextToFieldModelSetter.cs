/*
 * Writes a text into a model field, "SystemMessage" by default. The text is built by Text.Get from
 * Format and the model. It is written on start, at once or after _delay seconds when _delay is
 * zero or more, and again on every OnDisplayChanged event.
 */
using ZalmeNo;
using ZalmeNo.Model;
using ZalmeNo.Path;
using ZalmeNo.Text;
using ZalmeNo.Tools.Texts;
using UnityEngine;

namespace SolreTec.Tools
{
    public class TextToFieldModelSetter : AHaveFormatField
    {
        [SerializeField]
        private float _delay=-1.0f;
        [SerializeField]
        private string _field = "SystemMessage";
        void Start()
        {
            Model.EventManager.AddAction("OnDisplayChanged", Changed);
            // The default of -1 writes at once, while 0 still goes through a path that waits zero
            // seconds.
            if (_delay >= 0.0f)
            {
                Path = CPath.Create().Wait(_delay).Action(Changed);
            }
            else
            {
                Changed();
            }
         }
        
        void OnDestroy()
        {
            Model.EventManager.RemoveAction("OnDisplayChanged", Changed);
        }

        private void Changed()
        {
            // The text is rebuilt from the current model on every call, so the written value
            // reflects the model at that moment.
            Model.Set(_field, Text.Get(Format, Model));
        }
    }
}
