/*
 * Types a string into a Text at one letter per delay seconds of game time: ShowText restarts it,
 * and each Update reveals more.
 */
using UnityEngine;
using UnityEngine.UI;

public class TypeWriterEffect : MonoBehaviour
{
    public float delay = 0.1f;
    string fullText = "";
    Text target;
    float elapsed;

    public void ShowText(string str, Text text)
    {
        fullText = str;
        target = text;
        elapsed = 0;
        text.text = "";
    }

    void Update()
    {
        if (target == null)
        {
            return;
        }
        // One more letter every delay seconds of game time.
        elapsed += Time.deltaTime;
        // At delay 0.1, 0.35 s in shows three letters; Min stops at the full length.
        target.text = fullText.Substring(0, System.Math.Min(fullText.Length, (int)(elapsed / delay)));
    }
}
