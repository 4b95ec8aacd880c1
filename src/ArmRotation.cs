/*
 * Aims an arm using the left virtual joystick when one is found, and otherwise using the mouse
 * direction from the arm. It mirrors the arm when horizontal input passes 0.05 toward the side it
 * is not facing.
 */
using UnityEngine;

public class ArmRotation : MonoBehaviour {

	private Transform playerSprite;
	private float y;
	private float x;
    public bool armRight = true;
	private CNJoystick joystick;

	private Vector3 mousePosition;

    private int rotationOffset = 1;//Grab is facing left or right 

    private void Awake()
    {
		var temp = GameObject.Find ("CNJoystickLeft");
		if (temp!=null)
		{
			joystick = temp.GetComponent<CNJoystick> ();
		}
    }

	void Update () {
		if (joystick != null) {
			// Vertical input is scaled by 0.25, so a full stick tilt aims only 22.5 degrees.
			y = joystick.GetAxis ("Vertical") * 0.25f;
			x = joystick.GetAxis ("Horizontal");
		}
		else{
			mousePosition = Camera.main.ScreenToWorldPoint (Input.mousePosition) - transform.position;
			mousePosition.Normalize();
			y = mousePosition.y;
			x = mousePosition.x;
		}
        
        // A y of -1 to 1 maps to -90 to 90 degrees. Multiplying by localScale.x later flips the
        // sign while the arm is mirrored.
        float angle = y * 90;


         if(x > 0.05 && !armRight)
            {
                ChangeArm();
            }
         else if(x < -0.05 && armRight)
            {
                ChangeArm();
            }
      
       
         if (angle < 150 && angle > -150)
             transform.rotation = Quaternion.Euler(0, 0, angle * transform.localScale.x);
    }

    /// <summary>
    /// Negating both the x scale and the x local position mirrors the arm onto the other side of
    /// its parent.
    /// </summary>
    private void ChangeArm()
    {
        armRight = !armRight;

        Vector3 scale = transform.localScale;
        Vector3 pos = transform.localPosition;

        scale.x *= -1;
        pos.x *= -1;

        transform.localScale = scale;
        transform.localPosition = pos;
    }
}
