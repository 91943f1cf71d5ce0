/*
 * Holds a user's sequence number, id, password and a CUserInfo the constructor always creates.
 */
using UnityEngine;


public class CUser
{
    public long     lUserSeq    = 0;
    public string   strID       = string.Empty;
    public string   strPassword = string.Empty;
    public CUserInfo pUserInfo=null;

    public CUser()
    {
        pUserInfo = new CUserInfo();
    }

    public void OnDestroy()
    {
    }
}
