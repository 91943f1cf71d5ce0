/*
 * Drives one on-screen system message through its life. DisplayMessage instantiates the prefab for
 * its type and shows the text, Update times it out and fades or removes it, and UpMessage shifts
 * an older item panel when a newer one appears. The owning control fills the public fields and
 * calls these methods on every pass, with DisplayMessage running first because Update measures
 * display time from fNowTime. Panels are found in the shared pUI by name: the prefab clone name
 * plus iIndex for item messages, and a fixed suffix 0 for notification and quest messages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSystemMessage
{
    /// <summary>
    /// Set once the display time has run out. It stops the exit from starting twice and tells the
    /// control the entry is leaving.
    /// </summary>
    public bool bRemoved = false;
    public string strMessage;
    /// <summary>
    /// Seconds the message stays before it starts to leave, counted from fNowTime.
    /// </summary>
    public float fDisplayTime = 0f;
    /// <summary>
    /// Time.time when DisplayMessage ran. A value of 0 means the message has not been shown yet,
    /// and that is how the control spots new entries.
    /// </summary>
    public float fNowTime = 0.0f;
    /// <summary>
    /// Time.time at timeout, set only for dropitem and getItem. For the other types it stays 0.
    /// </summary>
    public float fRemoveTime = 0f;
    /// <summary>
    /// Number given by the control and appended to prefab and label names, so several item panels
    /// can exist side by side.
    /// </summary>
    public int iIndex = 0;
    public E_SYS_MESSAGE eSysMessage;
    public CUI pUI = null;

    /// <summary>
    /// Where the panel stood before the last UpMessage shift. v3EndPosition is where it should end
    /// up; Vector3.zero there means no shift has happened yet.
    /// </summary>
    private Vector3 v3StartPosition = Vector3.zero;
    private Vector3 v3EndPosition = Vector3.zero;

    public CSystemMessage()
    {

    }

    /// <summary>
    /// Called on every pass by the control. Once Time.time - fNowTime exceeds fDisplayTime, it
    /// starts the exit for the type once. Example: shown at 12.0 with fDisplayTime 5, the exit
    /// starts on the first pass after 17.0.
    /// </summary>
    public void Update()
    {
        switch (eSysMessage)
        {
            case E_SYS_MESSAGE.dropitem:
                {
                    if ((Time.time - fNowTime > fDisplayTime) && bRemoved == false)
                    {
                        bRemoved = true;
                        fRemoveTime = Time.time;

                        // Fades out over 0.3 s (last argument false, where fade-in uses true).
                        // RemoveMessage then deletes the panel after 0.4 s, once the fade is over.
                        pUI.AddFadeUI("ui_item_message(Clone)" + iIndex, 0.0f, 0.3f, false);
                        pUI.StartCoroutine(RemoveMessage(0.4f));
                    }

                    // Second removal path: if the panel is still active more than 0.5 s after
                    // timeout, a later pass removes it here.
                    if (bRemoved == true && Time.time - fRemoveTime > 0.5f && pUI.GetActiveUI("ui_item_message(Clone)" + iIndex) == true)
                    {
                        pUI.RemoveDynamicUI("ui_item_message(Clone)" + iIndex);
                    }
                }
                break;
            case E_SYS_MESSAGE.notification:
                {
                    if ((Time.time - fNowTime > fDisplayTime) && bRemoved == false)
                    {
                        bRemoved = true;
                        // The shared notification panel slides toward top center over 0.5 s and is
                        // removed after 0.5 s.
                        pUI.AddMovingUI("ui_noti_message(Clone)0", 0.0f, 0.5f, CUI.E_MOVING_UI_POSITION.E_TOP_CENTER, 40.0f, false, true);
                        pUI.StartCoroutine(RemoveMessage(0.5f));
                    }
                }
                break;
            case E_SYS_MESSAGE.questitem:
                {
                    if ((Time.time - fNowTime > fDisplayTime) && bRemoved == false)
                    {
                        bRemoved = true;
                        // Quest messages have no exit animation; the coroutine removes the panel
                        // with no delay beyond its yield.
                        pUI.StartCoroutine(RemoveMessage(0.0f));
                    }
                }
                break;
            case E_SYS_MESSAGE.getItem:
                {
                    if ((Time.time - fNowTime > fDisplayTime) && bRemoved == false)
                    {
                        bRemoved = true;
                        fRemoveTime = Time.time;

                        pUI.AddFadeUI("ui_item_message2(Clone)" + iIndex, 0.0f, 0.3f, false);
                        pUI.StartCoroutine(RemoveMessage(0.4f));
                    }

                    if (bRemoved == true && Time.time - fRemoveTime > 0.5f && pUI.GetActiveUI("ui_item_message2(Clone)" + iIndex) == true)
                    {
                        pUI.RemoveDynamicUI("ui_item_message2(Clone)" + iIndex);
                    }
                }
                break;
        }
    }

    public void OnDestroy()
    {

    }

    /// <summary>
    /// Called on each older entry when a newer one of the same type is displayed, to make room for
    /// it. If the last shift has not finished (the panel is not yet at v3EndPosition), it cancels
    /// the move and fade and snaps the panel to the end point, so shifts do not stack from a
    /// half-finished spot. It then restores full label alpha, starts a 0.5 s move of 17 times the
    /// label's GetUILabelY value, and records the new end point.
    /// </summary>
    public void UpMessage()
    {
        switch (eSysMessage)
        {
            case E_SYS_MESSAGE.dropitem:
                {
                    if (v3EndPosition != Vector3.zero && v3EndPosition != pUI.GetLocalPosition("ui_item_message(Clone)" + iIndex))
                    {
                        pUI.DeleteMovingUI("ui_item_message(Clone)" + iIndex);
                        pUI.DeleteFadeUI("ui_item_message(Clone)" + iIndex);
                        pUI.SetLocalPosition("ui_item_message(Clone)" + iIndex, v3EndPosition, null);
                    }

                    Component goDialog = pUI.GetUI("ui_item_message(Clone)" + iIndex);
                    if (goDialog != null)
                    {
                        // Puts every UILabel under the panel back to alpha 1, undoing a fade-in
                        // that was only partly done. Only exact UILabel types match, because the
                        // check compares GetType.
                        Component[] tweenComponent = goDialog.GetComponentsInChildren<Component>(true);
                        for (int i = 0; i < tweenComponent.Length; i++)
                        {
                            if (tweenComponent[i].GetType() == typeof(UILabel))
                            {
                                Color color = ((UILabel)tweenComponent[i]).color;
                                color.a = 1.0f;
                                ((UILabel)tweenComponent[i]).color = color;
                            }
                        }
                    }

                    // Example: GetUILabelY returns 2, so the offset is 34 and the recorded end y
                    // becomes the start y minus 34.
                    float fAddY = pUI.GetUILabelY("ItemUILabel" + iIndex);
                    pUI.AddMovingUI("ui_item_message(Clone)" + iIndex, 0.0f, 0.5f, CUI.E_MOVING_UI_POSITION.E_BOT_CENTER, (float)(17 * fAddY), false, true);
                    v3StartPosition = pUI.GetLocalPosition("ui_item_message(Clone)" + iIndex);
                    v3EndPosition = v3StartPosition;
                    v3EndPosition.y -= (float)(17 * fAddY);
                }
                break;
            // Notification and quest messages use one shared panel, so there is nothing to shift.
            case E_SYS_MESSAGE.notification:
                {

                }
                break;
            case E_SYS_MESSAGE.questitem:
                {

                }
                break;
            case E_SYS_MESSAGE.getItem:
                {
                    if (v3EndPosition != Vector3.zero && v3EndPosition != pUI.GetLocalPosition("ui_item_message2(Clone)" + iIndex))
                    {
                        pUI.DeleteMovingUI("ui_item_message2(Clone)" + iIndex);
                        pUI.DeleteFadeUI("ui_item_message2(Clone)" + iIndex);
                        pUI.SetLocalPosition("ui_item_message2(Clone)" + iIndex, v3EndPosition, null);
                    }

                    Component goDialog = pUI.GetUI("ui_item_message2(Clone)" + iIndex);
                    if (goDialog != null)
                    {
                        Component[] tweenComponent = goDialog.GetComponentsInChildren<Component>(true);
                        for (int i = 0; i < tweenComponent.Length; i++)
                        {
                            if (tweenComponent[i].GetType() == typeof(UILabel))
                            {
                                Color color = ((UILabel)tweenComponent[i]).color;
                                color.a = 1.0f;
                                ((UILabel)tweenComponent[i]).color = color;
                            }
                        }
                    }

                    float fAddY = pUI.GetUILabelY("ItemUILabel" + iIndex);
                    // getItem moves with the opposite sign from dropitem, and its end y is raised
                    // by 17*fAddY instead of lowered.
                    pUI.AddMovingUI("ui_item_message2(Clone)" + iIndex, 0.0f, 0.5f, CUI.E_MOVING_UI_POSITION.E_BOT_CENTER, (float)(-17 * fAddY), false, true);
                    v3StartPosition = pUI.GetLocalPosition("ui_item_message2(Clone)" + iIndex);
                    v3EndPosition = v3StartPosition;
                    v3EndPosition.y += (float)(17 * fAddY);
                }
                break;
        }
    }

    /// <summary>
    /// Coroutine run on pUI. It waits fDelay seconds of scaled time, then destroys the panel for
    /// this type by name. Quest and notification panels carry the fixed suffix 0, so this removes
    /// the single shared panel.
    /// </summary>
    IEnumerator RemoveMessage(float fDelay)
    {
        yield return new WaitForSeconds(fDelay);
        switch (eSysMessage)
        {
            case E_SYS_MESSAGE.dropitem:
                {
                    pUI.RemoveDynamicUI("ui_item_message(Clone)" + iIndex);
                }
                break;
            case E_SYS_MESSAGE.notification:
                {
                    pUI.RemoveDynamicUI("ui_noti_message(Clone)0");
                }
                break;
            case E_SYS_MESSAGE.questitem:
                {
                    pUI.RemoveDynamicUI("ui_quest_message(Clone)0");
                }
                break;
            case E_SYS_MESSAGE.getItem:
                {
                    pUI.RemoveDynamicUI("ui_item_message2(Clone)" + iIndex);
                }
                break;
        }
        yield break;
    }

    /// <summary>
    /// Stamping fNowTime makes it non-zero, so the control will not display this entry again, and
    /// Update starts timing from here.
    /// </summary>
    public void DisplayMessage()
    {
        fNowTime = Time.time;

        switch (eSysMessage)
        {
            case E_SYS_MESSAGE.dropitem:
                {
                    GameObject goUI = (GameObject)(GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/ui_item_message")));
                    pUI.AddDynamicUI(goUI.transform, "Anchor", iIndex.ToString());

                    // Sizes the background sprite to the text. The label gets the text minus its
                    // first two characters to measure width, the sprite is scaled to width*1.1 by
                    // 20, and the label is cleared again. Example: width 200 gives scale (220,
                    // 20). strMessage needs at least two characters here.
                    UISprite obj = (UISprite)goUI.GetComponentInChildren(typeof(UISprite));
                    if (obj != null)
                    {
                        pUI.EditUILabelText("ItemUILabel" + iIndex, strMessage.Substring(2, strMessage.Length - 2));
                        float fWidth = pUI.GetUILabelWidth("ItemUILabel" + iIndex);
                        obj.gameObject.transform.localScale = new Vector3(fWidth + (fWidth * 0.1f), 20);
                        pUI.EditUILabelText("ItemUILabel" + iIndex, string.Empty);
                    }

                    // Sets the text through the label's message-processing path, then fades the
                    // panel in over 0.3 s.
                    pUI.EditUILabelTextMessageProcess("ItemUILabel" + iIndex, strMessage, 0.0f);
                    pUI.AddFadeUI("ui_item_message(Clone)" + iIndex, 0.0f, 0.3f, true);
                }
                break;
            case E_SYS_MESSAGE.notification:
                {
                    // Only one notification can be on screen. While it is active, a new
                    // notification shows nothing but still times out in Update.
                    if (pUI.GetActiveUI("ui_noti_message(Clone)0") == false)
                    {
                        GameObject goUI = (GameObject)(GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/ui_noti_message")));
                        pUI.AddDynamicUI(goUI.transform, "Anchor", "0");

                        pUI.EditUILabelTextMessageProcess("NotiUILabel0", strMessage, 0.0f);
                        pUI.AddMovingUI("ui_noti_message(Clone)0", 0.0f, 0.5f, CUI.E_MOVING_UI_POSITION.E_BOT_CENTER, 40.0f, false, true);
                    }
                }
                break;
            case E_SYS_MESSAGE.questitem:
                {
                    if (pUI.GetActiveUI("ui_quest_message(Clone)0") == false)
                    {
						GameObject goUI = (GameObject)(GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/ui_quest_message")));
						pUI.AddDynamicUI(goUI.transform, "Anchor", "0");
						// Places the quest panel ahead of open popups by z: with PopupUICount 2, z
						// is -600.
						pUI.SetLocalPosition(goUI.name, new Vector3(0, 0, -((pUI.PopupUICount() + 1) * 200)), null);
						pUI.EditUILabelTextMessageProcess("ItemUILabel0", strMessage, 0.0f);
                    }
                }
                break;
            case E_SYS_MESSAGE.getItem:
                {
                    GameObject goUI = (GameObject)(GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/ui_item_message2")));
                    pUI.AddDynamicUI(goUI.transform, "Anchor", iIndex.ToString());
                    pUI.SetLocalPosition(goUI.name, new Vector3(0, 0, -((pUI.PopupUICount() + 1) * 200)), null);

                    UISprite obj = (UISprite)goUI.GetComponentInChildren(typeof(UISprite));
                    if (obj != null)
                    {
                        pUI.EditUILabelText("ItemUILabel" + iIndex, strMessage.Substring(2, strMessage.Length - 2));
                        float fWidth = pUI.GetUILabelWidth("ItemUILabel" + iIndex);
                        obj.gameObject.transform.localScale = new Vector3(fWidth + (fWidth * 0.1f), 20);
                        pUI.EditUILabelText("ItemUILabel" + iIndex, string.Empty);
                    }

                    // Unlike dropitem, getItem sets the text directly instead of through
                    // EditUILabelTextMessageProcess.
                    pUI.EditUILabelText("ItemUILabel" + iIndex, strMessage);
                    pUI.AddFadeUI("ui_item_message2(Clone)" + iIndex, 0.0f, 0.3f, true);
                }
                break;
        }
    }
}
