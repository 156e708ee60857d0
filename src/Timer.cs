using UnityEngine;

public class Timer : MonoBehaviour
{
    public float minutes, seconds;

    void Update()
    {
        if (minutes <= 0 && seconds <= 0)
        {
            return;
        }
        seconds -= Time.deltaTime;
        if (seconds <= 0 && minutes >= 1)
        {
            minutes -= 1;
            seconds += 60;
        }
        else if (seconds <= 0)
        {
            // Reached 0:00: the game is over once, until the reward puts time back.
            minutes = 0;
            seconds = 0;
            GameManagerScript.Instance.GameOverFunc();
        }
    }
}
