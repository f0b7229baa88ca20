/*
 * Shows a user's profile picture fetched through FacebookSys, or a default sprite in its place. An
 * empty ID shows the default. When logged in, CheckIfCanSetPicture uses a cached picture if one
 * exists; otherwise it requests one and polls once per second with InvokeRepeating until the
 * picture arrives, then stops polling.
 */
using UnityEngine;

public class UserHeadPicture : MonoBehaviour
{

    public tk2dSprite m_DefaultPicture;
    public tk2dSpriteFromTexture m_UserPicture;

    private string m_FacebookID = string.Empty;
    private int m_Counter = 0;

    protected virtual void Awake()
    {
    }

    public void SetFacebookID(string facebookID)
    {
        m_FacebookID = facebookID;
        // A non-empty ID while not logged in leaves both sprites' visibility as it was.
        if (m_FacebookID == string.Empty)
        {
            m_DefaultPicture.gameObject.SetActive(true);
            m_UserPicture.gameObject.SetActive(false);
        }
        else if (Project2App.instance.FacebookSys.IsLoggedIn())
        {
            CheckIfCanSetPicture();
        }
    }

    void CheckIfCanSetPicture()
    {
        if (Project2App.instance.FacebookSys.GetUsetPictureByID(m_FacebookID) != null)
        {
            m_UserPicture.Create(tk2dSpriteCollectionSize.PixelsPerMeter(1), Project2App.instance.FacebookSys.GetUsetPictureByID(m_FacebookID), tk2dBaseSprite.Anchor.MiddleCenter);
            m_DefaultPicture.gameObject.SetActive(false);
            m_UserPicture.gameObject.SetActive(true);

            // Polling stops as soon as the picture is shown.
            if (IsInvoking("CheckIfCanSetPicture"))
            {
                CancelInvoke("CheckIfCanSetPicture");
            }

            m_Counter = 0;
        }
        else
        {
            // After a request the counter is set to 5. With one-second polling it counts down 5 to
            // 0 over five ticks, and the next tick asks again, so a request goes out about every
            // six seconds.
            if (m_Counter <= 0)
            {

                Project2App.instance.FacebookSys.FBUserPicture(m_FacebookID);
                m_DefaultPicture.gameObject.SetActive(true);
                m_UserPicture.gameObject.SetActive(false);

                if (!IsInvoking("CheckIfCanSetPicture"))
                {
                    InvokeRepeating("CheckIfCanSetPicture", 1f, 1f);
                }

                m_Counter = 5;
            }
            else
            {
                m_Counter--;
            }
        }
    }

    void SetPicture()   //利用Facebook ID將圖片下來再Create到UserPicture上
    {
        m_UserPicture.Create(tk2dSpriteCollectionSize.PixelsPerMeter(1), Project2App.instance.FacebookSys.GetUsetPictureByID(m_FacebookID), tk2dBaseSprite.Anchor.MiddleCenter);
        m_DefaultPicture.gameObject.SetActive(false);
        m_UserPicture.gameObject.SetActive(true);
    }

}
