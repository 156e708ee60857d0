/*
 * Sets up a driving level from the level number saved in PlayerPrefs under "Level". Awake handles
 * levels 1 to 8: where the level has a progress counter it resets it, then it activates one
 * vehicle and one level object and gives that vehicle to the camera. It also places
 * RCCCarControllerV2.Instance at the level's spawn point, loads the level's time limit into the
 * Timer and applies the saved steering mode. Start runs after every Awake and types the level's
 * objective into nText, then schedules offText eight seconds later to hide the notification image.
 * Any other level number leaves the scene untouched, apart from the control settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{

    /// <summary>
    /// Levels, Pos and timer are indexed by level number minus one, so level 8 needs at least eight
    /// entries in each. Vehicles is indexed by a per-level choice from 0 to 3, not by the level
    /// number.
    /// </summary>
    public GameObject[] Levels;
    public Transform[] Pos;

    public GameObject[] Vehicles;

    public GameObject Cameramain;

    /// <summary>
    /// x is read as minutes and y as seconds, so (2, 30) gives the Timer 2 minutes and 30 seconds.
    /// </summary>
    public Vector2[] timer;

    public GameObject notifyImage;

    /// <summary>
    /// Found in Awake and used in Start, so a TypeWriterEffect must already be in the scene when
    /// this object awakes.
    /// </summary>
    private TypeWriterEffect tEffect;
    public GameObject nText;
    void Awake()
    {
        tEffect = FindObjectOfType<TypeWriterEffect>();

        // Replaces any value set in the inspector with the first Camera found. Each level branch
        // then needs that camera to carry an RCCCarCamera.
        Cameramain = FindObjectOfType<Camera>().gameObject;
        if (PlayerPrefs.GetInt("Level")==1)
        {

            // Each branch first zeroes the counter its own level uses, either a PlayerPrefs key or
            // a static count, so progress from an earlier play starts at 0. Levels 6 to 8 reset
            // nothing.
            PlayerPrefs.SetInt("BrickCount", 0);

            Vehicles[0].SetActive(true);

            Cameramain.GetComponent<RCCCarCamera>().playerCar = Vehicles[0].transform;
            Levels[0].gameObject.SetActive(true);
            // Moves whatever RCCCarControllerV2.Instance refers to, rather than the Vehicles entry
            // itself, to the spawn point's position and rotation.
            RCCCarControllerV2.Instance.transform.position = Pos[0].transform.position;
            RCCCarControllerV2.Instance.transform.rotation = Pos[0].transform.rotation;

            // Looks up the first Timer in the scene separately for minutes and for seconds.
            FindObjectOfType<Timer>().minutes = timer[0].x;
            FindObjectOfType<Timer>().seconds = timer[0].y;
        }
        else if (PlayerPrefs.GetInt("Level") == 2)
        {
            PlayerPrefs.SetInt("RockCount", 0);
            Vehicles[0].SetActive(true);

            Cameramain.GetComponent<RCCCarCamera>().playerCar = Vehicles[0].transform;
            Levels[1].gameObject.SetActive(true);
            RCCCarControllerV2.Instance.transform.position = Pos[1].transform.position;
            RCCCarControllerV2.Instance.transform.rotation = Pos[1].transform.rotation;

            FindObjectOfType<Timer>().minutes = timer[1].x;
            FindObjectOfType<Timer>().seconds = timer[1].y;
        }
        else if (PlayerPrefs.GetInt("Level") == 3)
        {
            PipeDestinationScript.count = 0;

            Vehicles[1].SetActive(true);
            Cameramain.GetComponent<RCCCarCamera>().playerCar = Vehicles[1].transform;
            Levels[2].gameObject.SetActive(true);
            RCCCarControllerV2.Instance.transform.position = Pos[2].transform.position;
            RCCCarControllerV2.Instance.transform.rotation = Pos[2].transform.rotation;
            FindObjectOfType<Timer>().minutes = timer[2].x;
            FindObjectOfType<Timer>().seconds = timer[2].y;
        }
        else if (PlayerPrefs.GetInt("Level") == 4)
        {
            DumbTruckScript.count = 0;

            Vehicles[0].SetActive(true);
            Cameramain.GetComponent<RCCCarCamera>().playerCar = Vehicles[0].transform;
            Levels[3].gameObject.SetActive(true);
            RCCCarControllerV2.Instance.transform.position = Pos[3].transform.position;
            RCCCarControllerV2.Instance.transform.rotation = Pos[3].transform.rotation;

            FindObjectOfType<Timer>().minutes = timer[3].x;
            FindObjectOfType<Timer>().seconds = timer[3].y;
        }
        else if (PlayerPrefs.GetInt("Level") == 5)
        {
            ContainerDestination.count = 0;
            Vehicles[1].SetActive(true);
            Cameramain.GetComponent<RCCCarCamera>().playerCar = Vehicles[1].transform;
            Levels[4].gameObject.SetActive(true);
            RCCCarControllerV2.Instance.transform.position = Pos[4].transform.position;
            RCCCarControllerV2.Instance.transform.rotation = Pos[4].transform.rotation;
            FindObjectOfType<Timer>().minutes = timer[4].x;
            FindObjectOfType<Timer>().seconds = timer[4].y;
        }
        else if (PlayerPrefs.GetInt("Level") == 6)
        {
            Vehicles[3].SetActive(true);
            Cameramain.GetComponent<RCCCarCamera>().playerCar = Vehicles[3].transform;
            Levels[5].gameObject.SetActive(true);
            RCCCarControllerV2.Instance.transform.position = Pos[5].transform.position;
            RCCCarControllerV2.Instance.transform.rotation = Pos[5].transform.rotation;
            FindObjectOfType<Timer>().minutes = timer[5].x;
            FindObjectOfType<Timer>().seconds = timer[5].y;
        }
        else if (PlayerPrefs.GetInt("Level") == 7)
        {
            Vehicles[1].SetActive(true);
            Cameramain.GetComponent<RCCCarCamera>().playerCar = Vehicles[1].transform;
            Levels[6].gameObject.SetActive(true);
            RCCCarControllerV2.Instance.transform.position = Pos[6].transform.position;
            RCCCarControllerV2.Instance.transform.rotation = Pos[6].transform.rotation;
            FindObjectOfType<Timer>().minutes = timer[6].x;
            FindObjectOfType<Timer>().seconds = timer[6].y;
        }
        else if (PlayerPrefs.GetInt("Level") == 8)
        {
            Vehicles[2].SetActive(true);
            Cameramain.GetComponent<RCCCarCamera>().playerCar = Vehicles[2].transform;
            Levels[7].gameObject.SetActive(true);
            RCCCarControllerV2.Instance.transform.position = Pos[7].transform.position;
            RCCCarControllerV2.Instance.transform.rotation = Pos[7].transform.rotation;
            FindObjectOfType<Timer>().minutes = timer[7].x;
            FindObjectOfType<Timer>().seconds = timer[7].y;
        }

        // Arrows turns off both the steering wheel and accelerometer steering. Steering and Tilt
        // each turn on exactly one of them. Any other stored value leaves the controller's flags
        // as they were.
        if (PlayerPrefs.GetString("Controls") == "Arrows")
        {
            RCCCarControllerV2.Instance.steeringWheelControl = false;
            RCCCarControllerV2.Instance.useAccelerometerForSteer = false;
        }
        else if (PlayerPrefs.GetString("Controls") == "Steering")
        {
            RCCCarControllerV2.Instance.steeringWheelControl = true;
            RCCCarControllerV2.Instance.useAccelerometerForSteer = false;


        }
        else if (PlayerPrefs.GetString("Controls") == "Tilt")
        {
            RCCCarControllerV2.Instance.steeringWheelControl = false;
            RCCCarControllerV2.Instance.useAccelerometerForSteer = true;

        }

        // Set after the steering branches whatever the level or control choice is.
        RCCCarControllerV2.Instance.mobileController = true;

    }

    // Use this for initialization
    void Start()
    {
        // Each branch passes nText's Text component to ShowText and schedules offText by name
        // after 8 seconds. Levels outside 1 to 8 show no text and never hide notifyImage.
        if (PlayerPrefs.GetInt("Level") == 1)
        {
            tEffect.ShowText("拆掉墙壁，清理现场.", nText.GetComponent<Text>());
            Invoke("offText", 8f);
        }
        else if (PlayerPrefs.GetInt("Level") == 2)
        {
            tEffect.ShowText("碾碎岩石，清理现场", nText.GetComponent<Text>());
            Invoke("offText", 8f);
        }
        else if (PlayerPrefs.GetInt("Level") == 3)
        {
            tEffect.ShowText("将施工管道移至工厂现场 ", nText.GetComponent<Text>());
            Invoke("offText", 8f);
        }
        else if (PlayerPrefs.GetInt("Level") == 4)
        {
            tEffect.ShowText("把泥土装上卡车，清理地面", nText.GetComponent<Text>());
            Invoke("offText", 8f);
        }
        else if (PlayerPrefs.GetInt("Level") == 5)
        {
            tEffect.ShowText("将集装箱移至施工现场", nText.GetComponent<Text>());
            Invoke("offText", 8f);
        }
        else if (PlayerPrefs.GetInt("Level") == 6)
        {
            tEffect.ShowText("这座桥正在建造中。。及时完成", nText.GetComponent<Text>());
            Invoke("offText", 8f);
        }

        else if (PlayerPrefs.GetInt("Level") == 7)
        {
            tEffect.ShowText("用建筑梁装载拖车。", nText.GetComponent<Text>());
            Invoke("offText", 8f);
        }

        else if (PlayerPrefs.GetInt("Level") == 8)
        {
            tEffect.ShowText("将拖车开到施工现场。", nText.GetComponent<Text>());
            Invoke("offText", 8f);
        }
    }

    /// <summary>
    /// Called through Invoke by its string name, so renaming it means changing every
    /// Invoke("offText", ...) call as well. It hides only notifyImage and does not touch nText.
    /// </summary>
    public void offText()
    {
        notifyImage.SetActive(false);
    }
     
}
