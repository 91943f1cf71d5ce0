// Stands in for NGUI's UIAtlas (NGUI 2.x): the sprite atlas a UISprite names; no art here.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
