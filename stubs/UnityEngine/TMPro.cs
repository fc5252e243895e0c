//PLAIN STAND-IN FOR TEXTMESH PRO, NOT ITS CODE
namespace TMPro;

/// <summary>
/// THIS CLASS IS CONCRETE HERE, WHILE IN TEXTMESH PRO TMP_TEXT IS ABSTRACT.
/// </summary>
public class TMP_Text : UnityEngine.Behaviour
{
    public string text;
}
