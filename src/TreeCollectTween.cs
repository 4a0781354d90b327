/*
 * Plays a punch animation on a collected resource object. If the parent's name, without the clone
 * suffix, is listed in RotateArray, the object gets a rotation punch around z; otherwise it gets a
 * y-scale punch. AnimateResource rewrites the shared static time and scale ranges before each
 * animation, so those public fields hold the values of the branch last taken.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class TreeCollectTween {
    private static string[] RotateArray = new string[] {
        "34",
        "35",
        "36",
        "37",
        "38",
        "39",
        "40",
        "41",
        "43",
        "54",
        "56",
        "57",
        "58",
        "59",
        "61",
        "65",
        "67",
        "68",
        "115",
        "116",
    };

    public static float ANGLE_MIN_ROTATE = 7f;
    public static float ANGLE_MAX_ROTATE = 12f;

    public static float ROTATE_TIME_MIN = 1.75f;
    public static float ROTATE_TIME_MAX = 3.00f;

    public static float MIN_SCALE = -0.075f;
    public static float MAX_SCALE = -0.025f;

    private static float curTime = 0;

    public static void AnimateResource(GameObject go) {
        var tileName = go.transform.parent.name;
        // TrimEnd removes any trailing characters from the set of "(Clone)" letters, so
        // "40(Clone)" becomes "40".
        tileName = tileName.TrimEnd("(Clone)".ToCharArray());

        bool isRotate = RotateArray.Contains(tileName);

        if (isRotate) {
            ROTATE_TIME_MIN = 1.75f;
            ROTATE_TIME_MAX = 3.00f;

            MIN_SCALE = -0.075f;
            MAX_SCALE = -0.025f;

            RotateResource(go);
        }
        else {
            ROTATE_TIME_MIN = 1f;
            ROTATE_TIME_MAX = 1.5f;

            MIN_SCALE = -0.1f;
            MAX_SCALE = -0.05f;

            ScaleResource(go);
        }
    }

    private static void RotateResource(GameObject go) {
        var hashtable = new Hashtable();

        float rand = Random.Range(ANGLE_MIN_ROTATE, ANGLE_MAX_ROTATE);
        int randNeg = Random.Range(0, 2);

        // Random sign: the punch swings 7 to 12 degrees either way.
        rand = randNeg == 0 ? rand : -rand;

        float time = Random.Range(ROTATE_TIME_MIN, ROTATE_TIME_MAX);

        curTime = time;

        hashtable.Add("z", rand);
        hashtable.Add("islocal", false);
        // Duration is drawn from 1.75 to 3 seconds for this branch.
        hashtable.Add("time", time);
        hashtable.Add("easetype", iTween.EaseType.easeInOutElastic);

        iTween.PunchRotation(go, hashtable);
    }

    private static void ScaleResource(GameObject go) {
        var hashtable = new Hashtable();

        // Both bounds are negative, so the y punch amount is always negative, between -0.1 and
        // -0.05 here.
        float rand = Random.Range(MIN_SCALE, MAX_SCALE);
        curTime = Random.Range(ROTATE_TIME_MIN, ROTATE_TIME_MAX);

        float time = curTime;

        hashtable.Add("y", rand);
        hashtable.Add("islocal", true);
        hashtable.Add("time", time);

        hashtable.Add("easetype", iTween.EaseType.easeInOutBounce);

        iTween.PunchScale(go, hashtable);
    }
}
