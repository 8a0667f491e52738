// Stands in for NGUI's UISprite: a widget showing one sprite of an atlas, kept here by its name.
public class UISprite : UIWidget
{
    public string spriteName;
}
