// Stand-in for NaughtyAttributes: an inspector attribute with no effect outside the editor.
namespace NaughtyAttributes
{
    public class ReorderableListAttribute : System.Attribute
    {
    }
}
