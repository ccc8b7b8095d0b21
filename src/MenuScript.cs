/*
 * Drives the menu by turning this object about the vertical axis to face one panel at a time and
 * handles the button actions. ShowPlay, ShowCredits and ShowMenu set a target yaw of 180, 90 or 0
 * degrees and start rotating; Update turns toward it each frame until within one degree.
 */
using UnityEngine;

public class MenuScript : MonoBehaviour
{

    private bool rotating;
    private float wantedAngle;
    private float currentAngle;
    public float RotationSpeed = 1;
	// Use this for initialization
	void Start ()
    {
        rotating = false;
        wantedAngle = 0;
        currentAngle = 0;
	}
	
	// Update is called once per frame
	void Update ()
    {
        currentAngle = gameObject.transform.eulerAngles.y;

        if (rotating)
        {
            // The sign picks the turn direction, and RotationSpeed is degrees per second: from 90
            // toward 180 the difference is positive, so it turns positively.
            gameObject.transform.Rotate(Vector3.up, Time.deltaTime * RotationSpeed * Mathf.Sign(wantedAngle - currentAngle));
            Vector3 angles = gameObject.transform.eulerAngles;
            // Rotation stops once the yaw is within one degree of the target, e.g. between 179 and
            // 181 for the play panel.
            if (angles.y >= wantedAngle - 1)
            {
                if (gameObject.transform.eulerAngles.y <= wantedAngle + 1)
                {
                    rotating = false;
                }
            }
        }
	}

    public void StartGame()
    {
        Application.LoadLevel("MainGameLoop");
    }

    public void ShowPlay()
    {
        rotating = true;
        wantedAngle = 180;
    }

    public void ShowCredits()
    {
        rotating = true;
        wantedAngle = 90;
    }

    public void ShowMenu()
    {
        rotating = true;
        wantedAngle = 0;
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
