// Stand-in for TextMeshPro's UI text (TMPro): a component that holds its text; nothing is drawn.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text { get; set; }
    }
}
