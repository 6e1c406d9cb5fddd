/*
 * Scrolls two SeaObject layers left in FixedUpdate, the back one at 0.7 of the front's speed, and
 * wraps each from below x -1.1 back to x 1.
 */
using UnityEngine;

public class SeaObjectManager : MonoBehaviour
{
    public SeaObject transformsFront;
    public SeaObject transformsBack;

    public Vector3 movePos = new Vector3(-1, 0, 0);
    float frontspd = 1f;
    float backspd = 0.7f;

	private void Awake()
	{
        // Must run before FixedUpdate reads myTransform.
        transformsFront.Init();
        transformsBack.Init();

    }

	private void FixedUpdate()
    {

        transformsFront.myTransform.Translate(movePos * frontspd * Time.deltaTime);
        if (transformsFront.myTransform.position.x < -1.1f)
        {
            // Assigning a Vector2 sets z to 0.
            transformsFront.myTransform.position = new Vector2(1f, transformsFront.myTransform.position.y);
        }

        transformsBack.myTransform.Translate(movePos*backspd*Time.deltaTime);
        if (transformsBack.myTransform.position.x < -1.1f)
        {
            transformsBack.myTransform.position = new Vector2(1f, transformsBack.myTransform.position.y);
        }
    }

}
