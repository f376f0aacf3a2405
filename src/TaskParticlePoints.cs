/*
 * A pooled floating score number that rises and fades over a cell, then hands itself back to
 * TaskParticlesController. Init parks the object under the pool and hides it. StartAnimation lays
 * out up to four digit sprites, colours them by score kind and starts the animation. Update drives
 * alpha and height from two curves until OnEffectEnded resets the object and returns it.
 */
using UnityEngine;


public class TaskParticlePoints : MonoBehaviour
{
    /// <summary>
    /// The timer advances at twice real time, so one run of the curves from 0 to 1 takes about half
    /// a second.
    /// </summary>
    private const float SPEED = 2f;

    public tk2dSprite[] Numbers;
    public Transform NumbersParent;

    public AnimationCurve AlphaChange;
    public AnimationCurve PosChange;

    private float _timer;
    private bool _isAnimated;
    private Vector3 _defaultPos;

    private TaskParticlesController _controller;

	private Transform _transform;
    private Color _mColor;

    public void Init(TaskParticlesController controller,Transform poolParent,float scale)
    {
        _controller = controller;

        _transform = transform;

        _transform.parent = poolParent;

        _transform.localPosition = Vector3.zero;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Scores are capped at 9999 to fit four digits. Each unused slot is hidden and shifts the
    /// number right by 8 to keep it centred. Example: 400 shows three digits and the group sits at
    /// (-16, 4). Ice scores are raised 32 instead of 4.
    /// </summary>
    public void StartAnimation(int points, Vector3 position, TaskPointsType type)
    {
        NumbersParent.localPosition = new Vector3(-24f,0,0);

        gameObject.SetActive(true);

        _transform.localPosition = position;

        if (points > 9999)
        {
            points = 9999;
        }

        float change = 0;
        float deltaChange = 4;

        char[] chars = points.ToString().ToCharArray();

        for (int i=0;i<4;i++)
        {
            if (chars.Length > i)
            {
                Numbers[i].gameObject.SetActive(true);
                CheckValue(i,chars[i]);
            }
            else
            {
                change += 8;
                Numbers[i].gameObject.SetActive(false);
            }
        }

      

        switch (type)
        {
            case TaskPointsType.Base:
                _mColor = new Color32(242, 202, 41,255);
                break;
           
            case TaskPointsType.SuperType:
                _mColor = new Color32(96, 184, 51,255);
                break;

            case TaskPointsType.Stone:
                _mColor = new Color32(4, 169, 254, 255);
                break;

            case TaskPointsType.Ice:
                _mColor = new Color32(229, 92, 45, 255);
                deltaChange = 32;
                break;
        }

        ChangeNumberColors(_mColor);

        NumbersParent.localPosition+= new Vector3(change,deltaChange, 0);

        _isAnimated = true;
        _defaultPos = NumbersParent.localPosition;
    }


    private void CheckValue(int spriteIndex, char value)
    {
        // Each digit sprite is looked up by the digit character itself as its name.
        Numbers[spriteIndex].SetSprite(new string(new char[]{value}));
    }


    private void Update()
    {
        if (_isAnimated)
        {
            if (_timer < 1)
            {
                _timer += Time.deltaTime*SPEED;
                float a = AlphaChange.Evaluate(_timer);

                // Only alpha follows the curve; the colour set in StartAnimation is kept from the
                // first digit.
                Color c = new Color(Numbers[0].color.r, Numbers[0].color.g, Numbers[0].color.b, a);
                ChangeNumberColors(c);

                float y = PosChange.Evaluate(_timer);

                NumbersParent.localPosition = _defaultPos+new Vector3(0, y, 0);
                
            }
            else
            {
                _timer = 0;
                OnEffectEnded();
            }
        }
    }

    private void ChangeNumberColors(Color color)
    {
        for (int i=0;i<Numbers.Length;i++)
        {
            Numbers[i].color = color;
        }
    }

    /// <summary>
    /// Restores full alpha before release so the next reuse starts visible.
    /// </summary>
    public void OnEffectEnded()
    {
        NumbersParent.localPosition = Vector3.zero;
        Color c = new Color(Numbers[0].color.r, Numbers[0].color.g, Numbers[0].color.b, 1);
        ChangeNumberColors(c);

        _controller.OnParticleMoveEnded(this);
    }

    public void Deactivate()
    {
        gameObject .SetActive(false);
        _transform.localPosition = Vector3.zero;
    }
}
