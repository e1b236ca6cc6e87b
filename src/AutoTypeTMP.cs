/*
 * Keeps a TextMesh Pro label's text, clears it on enable and retypes it one character every
 * letterPause seconds, playing the clip once per character if one is set. SetMessage restarts the
 * typing with new text. OnDisable stops the coroutine and puts back the whole message, so text
 * hidden mid-typing is never left cut short.
 */
using System.Collections;
using UnityEngine;

public class AutoTypeTMP : MonoBehaviour
{
    private string message;

    public float letterPause = 0.01f;

    public AudioClip sound;

    private IEnumerator routine;

    void OnEnable ()
    {
        //hard copy the text 
        message = gameObject.GetComponent<TMPro.TMP_Text>().text;

        //Clear the text fields
        gameObject.GetComponent<TMPro.TMP_Text>().text="";

        //now coroutine
        routine = TypeText();
        StartCoroutine(routine);
    }

    void OnDisable()
    {
        StopCoroutine(routine);
        //just in case the coroutine ends before the type is finished
        gameObject.GetComponent<TMPro.TMP_Text>().text=message;
    }

    IEnumerator TypeText ()
    {
        int i = 0;
        TMPro.TMP_Text textNode = gameObject.GetComponent<TMPro.TMP_Text>();
        foreach (char letter in message.ToCharArray ())
        {
            textNode.text += letter;
            // Whenever a clip is set, the object needs an AudioSource.
            if (sound) GetComponent<AudioSource>().PlayOneShot (sound);
            // If the label does not hold exactly i characters after the append, it is rewritten as
            // the first i characters of message.
            if (++i!=textNode.text.Length)
            {
                textNode.text=message.Substring(0, i);
            }
            yield return new WaitForSeconds (letterPause);
        }
    }

    public void SetMessage(string newMessage)
    {
        StopCoroutine(routine);
        message = newMessage;

        //Clear the text fields
        gameObject.GetComponent<TMPro.TMP_Text>().text="";

        //now coroutine
        routine = TypeText();
        StartCoroutine(routine);
    }
}
