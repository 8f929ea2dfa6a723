// Stand-in for Unity's UI text (UnityEngine.UI.Text): holds the text, draws nothing.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}
