/*
 * Polls for a sprite until one loads, and scales the object against the screen's longer side.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SharePopupThum : MonoBehaviour
{
    SpriteRenderer sr;
    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        StartCoroutine(GetImage());
        float ratio=0;

        Debug.Log("w:" + Screen.width + "/h:" + Screen.height);
        // In landscape, for example at 1920x1080, the ratio is 477/1920, about 0.248.
        if (Screen.width > Screen.height)
        {
            ratio = 477f / Screen.width;
        }
        else
        {
            ratio = 403f / Screen.height;
        }

        transform.localScale = new Vector3(ratio, ratio, 1);
    }
   
    IEnumerator GetImage()
    {
        // The loop retries every 0.1 seconds while the sprite is still null.
        while (sr.sprite == null)
        {
            sr.sprite = VelriNex.Util.GetSprite("Img/src.png",VelriNex.Util.center, true);
            yield return new WaitForSeconds(0.1f);
        }
    }

}
