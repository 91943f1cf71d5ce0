// Stands in for NGUI's UITexture (NGUI 2.x): a widget showing one texture (UIWidget.mainTexture).
public class UITexture : UIWidget
{
}
