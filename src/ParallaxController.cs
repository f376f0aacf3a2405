/*
 * Moves a set of GameObjects opposite to the mouse position, or to a target transform's position,
 * with each shift divided by the element's own mass to give a parallax effect. Start records each
 * element's start position and offsets once, and Update then sets every element's position each
 * frame through Calc. ParallaxObject holds the per-element state that Start fills and Calc reads,
 * and ConfineAxis can zero an element's motion on one axis. OnLandDown and OnLandUp clear an
 * Animator "Play" flag, and OnLandDown also deactivates the object.
 */
using UnityEngine;

public enum ConfineAxis {X, Y, Nothing}
[System.Serializable]
public class ParallaxObject
{
    public GameObject gameObject;
    [HideInInspector]
    public Vector3 startPosition;
    [HideInInspector]
    public Vector3 startOffset;
    /// <summary>
    /// Element's start position relative to this controller with z zeroed; Calc adds it to the
    /// target position when catchTarget is set.
    /// </summary>
    [HideInInspector]
    public Vector3 catchOffset;
    /// <summary>
    /// Divisor for the input position, so mass must be nonzero; mouse x 300 with mass 10 shifts the
    /// element by -30 on x.
    /// </summary>
    public float mass;
    public ParallaxForce force;
    public ConfineAxis confine;
}

public class ParallaxController : MonoBehaviour
{
    public ParallaxControl control;
    public Transform targetTransfom;
    public bool catchTarget;
    public bool useOffset;
    public ParallaxObject[] elements;

    // Use this for initialization
    void Start()
    {
        // With no target assigned, ObjectPosition falls back to the mouse, so Calc never reads a
        // null targetTransfom in that branch.
        if (control == ParallaxControl.ObjectPosition && targetTransfom == null)
            control = ParallaxControl.MousePosition;

        for (int i = 0; i < elements.Length; i++)
        {
            if (elements[i].gameObject != null)
            {
                elements[i].startPosition = elements[i].gameObject.transform.position;
                elements[i].catchOffset = elements[i].startPosition - transform.position;
                elements[i].catchOffset.z = 0;
                // Calc runs here while startOffset is still zero. With useOffset, the stored
                // offset then subtracts the input shift measured at Start, so in the non-catch
                // case the element stays at its start position until the input moves.
                Vector3 baseOffset = Calc(elements[i]);
                if (useOffset)
                {
                    elements[i].startOffset = elements[i].startPosition - baseOffset;
                    elements[i].startOffset.z = 0;
                }
                else
                    elements[i].startOffset = Vector3.zero;
            }
        }
    }

    void Update()
    {
        for (int i = 0; i < elements.Length; i++)
        {
            if (elements[i].gameObject != null)
                elements[i].gameObject.transform.position = Calc(elements[i]) ;
        }
    }

    private Vector3 Calc(ParallaxObject obj)
    {
        if (obj == null || obj.gameObject == null)
            return Vector3.zero;

        Vector3 poss;

        if (control == ParallaxControl.ObjectPosition)
            poss = targetTransfom.position;
        else
            poss = Input.mousePosition;

        poss.x = -poss.x / obj.mass;
        poss.y = -poss.y / obj.mass;
        poss.z = 0;

        // Confining to X zeroes the x shift, so the element moves only vertically; Y does the
        // reverse.
        if (obj.confine == ConfineAxis.X)
            poss.x = 0;
        if (obj.confine == ConfineAxis.Y)
            poss.y = 0;

        if (catchTarget && targetTransfom != null)
        {
            poss = obj.startOffset + targetTransfom.position + obj.catchOffset + poss;
        }
        else
        {
            poss = obj.startOffset + obj.startPosition + poss;
        }
        // z is copied from the element's current position, so the parallax never changes depth.
        poss.z = obj.gameObject.transform.position.z;
        return poss;
    }

    public void OnLandDown()
    {
        Animator animation = this.GetComponent<Animator>();
        if (animation != null)
        {
            animation.SetBool("Play", false);
            this.gameObject.SetActive(false);
        }
    }

    public void OnLandUp()
    {
        Animator animation = this.GetComponent<Animator>();
        if (animation != null)
        {
            animation.SetBool("Play", false);
        }
    }
}
