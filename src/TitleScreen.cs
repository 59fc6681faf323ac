/*
 * Keeps a sprite across scene loads and fades it out once the app reports it is initialized.
 */
using UnityEngine;
using VelriNex;
public class TitleScreen : MonoBehaviour
{
    SpriteRenderer sr;
    float a;
    // Start is called before the first frame update
    void Start()
    {
        // The object survives scene changes, so only the fade below removes it.
        DontDestroyOnLoad(gameObject);
        isDisappear = false;
        a = 1;
        sr = GetComponent<SpriteRenderer>();
        sr.color = new Color(1, 1, 1, a);
    }
    bool isDisappear;
    float timer;
    // Update is called once per frame
    void Update()
    {
        if (App.isInit)
        {
            // Once set, the flag is never cleared, so the fade continues to the end.
            isDisappear = true;
        }

        if (isDisappear == false)
        {
            return;
        }
        timer += Time.deltaTime;


        if (timer > 2)
        {
            Destroy(gameObject);
        }
        // Alpha falls as 1 - timer/3, reaching about 0.33 when the timer passes 2.
        sr.color = new Color(1, 1, 1, a - timer / 3);
    }
}
