/*
 * Compass and gyro check. Start enables the compass, the gyro and the location service and finds a
 * text field. Each frame, the object from Axis.Create turns about Y to the magnetic heading, and
 * the text shows the gyro attitude and the screen orientation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CompassStartup : MonoBehaviour
{
	Axis attributeAxis_;
	Text textField_;
    void Start()
    {
		Input.compass.enabled = true;
        Input.gyro.enabled = true;
        Input.location.Start();
        attributeAxis_ = Axis.Create();
        textField_ = GameObject.Find("Canvas/Text").GetComponent<Text>();
    }

    void Update()
    {
		attributeAxis_.transform.rotation = Quaternion.Euler(0, Input.compass.magneticHeading, 0);
		textField_.text = string.Format("gyro.attitude:{0}\n{1}", 
                                        Input.gyro.attitude.eulerAngles,
                                        Screen.orientation);
	}
}
