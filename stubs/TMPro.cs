// Stand-in for TextMesh Pro's 3D text: it only holds its string, which the host prints.
namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component { public string text; }
}
