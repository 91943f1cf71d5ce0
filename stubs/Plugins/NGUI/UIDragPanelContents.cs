// Stands in for NGUI's UIDragPanelContents (NGUI 2.x): marks content that drags a UIDraggablePanel.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
}
