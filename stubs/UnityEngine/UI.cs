//PLAIN STAND-IN FOR UNITY'S UI, NOT UNITY'S CODE: IT KEEPS WHAT IT SHOWS, FOR THE HOST TO PRINT
namespace UnityEngine.UI;

public class Text : Behaviour
{
    public string text;
}

public class InputField : Behaviour
{
    public string text = "";
}

public class Image : Behaviour
{
    public Sprite sprite;
    public Color color = new Color { a = 1 };
    public Material material;
}

public class Slider : Behaviour
{
    /// <summary>
    /// MAXVALUE STARTS AT 0 HERE, WHILE UNITY'S STARTS AT 1.
    /// </summary>
    public float value, maxValue;
}
