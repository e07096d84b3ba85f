using ZalmeNo.Base;
using ZalmeNo.FSM;
using SmartFormat;
using ZalmeNo;
using ZalmeNo.SmartFormat;
using ZalmeNo.Text;

namespace SolreTec.Demo
{
    /// <summary>
    /// Sets up text formatting once on awake, before other scripts format values.
    /// </summary>
    public class MainScript : MonoBehaviourExt
    {
        [OnAwake]
        public void Init()
        {
            Smart.Default.AddExtensions(new PointFormater());
            Smart.Default.AddExtensions(new TemplateFormater());
            // Plural forms in SmartFormat follow Russian rules, matching Text.Init("ru"): the
            // plural formatter takes its rules from the UI culture.
            System.Globalization.CultureInfo.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("ru");
            FSM.ShowFsmEnterState = true;
            Text.Init("ru");
        }
    }
}
