/*
 * Animates a lightning-like beam made of four meshes rebuilt every frame: two wavy side beams, a
 * main strip and a wider back strip, all stretching along local X while the particle emitter
 * follows the tip. Play swaps in fresh meshes and turns the renderers on. Update then grows the
 * length and the wave angle at Speed and fades the alpha in and then out. At Length, one cycle
 * ends with a reset and the renderers hidden, unless TestMode is on, in which case the cycle
 * loops.
 */
using UnityEngine;

public class LightingEffect : MonoBehaviour 
{
	public MeshFilter LeftBeam;
	public MeshFilter RightBeam;
	public MeshFilter MainBeam;
	public MeshFilter Back;
	public ParticleSystem Emmiter;
	public MeshRenderer Rnderer;

	private Transform _emmiterTransform;

	public float MaxAngle = 360f;

	public float Length = 100f;
	public float Witdh = 30f;
	public float Amp = 30f;
	public float Speed = 50f;
	public float Attenuation;
	public float AttenuationSize;

	private float dX;

	private float _realLength;
	private float _realAngle;
	private float _factor;

	private Vector2 _offset;
	private Vector2 _end;
	private Vector2 _mainBeamOffset;
	private Vector2 _mainBeamEnd;
	private Vector2 _backBeamOffset;
	private Vector2 _backBeamEnd;

	private float[] _distrotion;

	private bool _isPlayed;

	private Renderer[] _renderers;
	private Color _currentColor;
	private Color _defaultColor;
	private float _colorSpeed;
	private float _addX;

	public bool TestMode;

	void Start()
	{
		// Texture rectangles are pixel positions divided by 512. The side beams use pixels
		// (61,252) to (98,215), which gives UV (0.119, 0.492) to (0.191, 0.420).
		_factor = 1f / 512f;
		_offset = new Vector2(61 * _factor, 252 * _factor);
		_end = _offset + new Vector2(37, -37) * _factor;

		_mainBeamOffset = new Vector2(28, 256) * _factor;
		_mainBeamEnd = _mainBeamOffset + new Vector2(35, -40) * _factor;

		_backBeamOffset = new Vector2(0, 906) * _factor;
		_backBeamEnd = _backBeamOffset + new Vector2(13, -32) * _factor;

		_distrotion = new float[32];
		RandomizeDistrotion();

		// _realLength is still 0 here, so dX starts at 0; Update recomputes it every frame.
		dX = _realLength / 64;
		
		LeftBeam.mesh = new Mesh();
		RightBeam.mesh = new Mesh();
		MainBeam.mesh = new Mesh();
		Back.mesh = new Mesh();

		_emmiterTransform = Emmiter.transform;

		_renderers = new Renderer[4];
		_renderers[0] = LeftBeam.renderer;
		_renderers[1] = RightBeam.renderer;
		_renderers[2] = MainBeam.renderer;
		_renderers[3] = Back.renderer;

		// White with zero alpha, so every cycle starts invisible.
		_defaultColor = new Color(1, 1, 1, 0);
		// With the defaults 50 / 100 = 0.5, alpha rises 1.5 per second until the length passes two
		// thirds of Length, about 1.33 s, and then falls 2.5 per second.
		_colorSpeed = Speed / Length;
		_currentColor = _defaultColor;

		if (TestMode == false)
			EnableRenderers(false);
		else
			_isPlayed = true;
	}

	private void RandomizeDistrotion()
	{
		for (int i = 0; i < _distrotion.Length; i += 2)
		{
			if (i != 0)			
			{
				float amp = Random.Range(-Amp / 4, Amp / 4);
				_distrotion[i] = amp;
				_distrotion[i + 1] = amp;
			}
		}
	}

	void Update () 
	{
		if (_isPlayed == false)
			return;

		// Angle grows twice as fast as length, so the side-beam waves travel while the beam
		// extends.
		if (_realLength < Length)
		{
			_realLength += Time.deltaTime * Speed;
			_realAngle += Time.deltaTime * Speed * 2;
			if (_realLength < Length * 2 / 3)
				_currentColor += new Color(0, 0, 0, Time.deltaTime * _colorSpeed * 3);
			else
				_currentColor -= new Color(0, 0, 0, Time.deltaTime * _colorSpeed * 5);
		}
		else	
		{
			// One cycle is complete: all values reset to their starting state, and outside
			// TestMode playback stops and the beam is hidden.
			_realLength = 0;
			_realAngle = 0;
			RandomizeDistrotion();
			_currentColor = _defaultColor;
			_addX = 0;
			if (TestMode == false)
			{
				_isPlayed = false;		
				EnableRenderers(false);
			}
		}	

		// 64 vertices form 32 pairs, with pair k at x = 2k·dX, so the last pair sits at 62/64 of
		// the current length.
		dX = _realLength / 64;

		RefreshBeam(LeftBeam.mesh, false);
		RefreshBeam(RightBeam.mesh, true);
		RefreshMainBeam(MainBeam.mesh);
		RefreshBackBeam(Back.mesh);

		_emmiterTransform.localPosition = new Vector3(_realLength, 0, 0);
	}

	/// <summary>
	/// Builds a strip of 32 vertex pairs that share an x. Even indices form the lower edge and odd
	/// indices the upper edge, around the wave centre from GetAmp. A phase of 90 versus 270 makes
	/// the left and right beams mirror images.
	/// </summary>
	private void RefreshBeam(Mesh mesh, bool right)
	{		
		Vector3[] verticies = new Vector3[64];
		Vector2[] uv = new Vector2[verticies.Length];
		Color[] color = new Color[64];
		int counter = verticies.Length - 2;

		int[] triangles = new int[(verticies.Length / 2 - 1) * 6];

		float startAngle = 90;
		if (right)
			startAngle = 270;


		for (int i = 0; i < verticies.Length; i++)
		{
			// Width narrows along the strip and is clamped at 0. With AttenuationSize 1, vertex 32
			// gets half of Witdh.
			float w = Witdh * (verticies.Length - i * AttenuationSize) / verticies.Length;
			if (w < 0)
				w = 0;			
			if (i % 2 == 0)
			{
				verticies[i] = new Vector3(i * dX + _addX, GetAmp(i + _addX, counter, startAngle) - w / 2, 0);
				uv[i] = new Vector2(_offset.x, _end.y);
			}
			else
			{
				verticies[i] = new Vector3((i - 1) * dX + _addX, GetAmp(i - 1 + _addX, counter, startAngle) + w / 2, 0);
				uv[i] = new Vector2(_end.x, _offset.y);
			}

			color[i] = _currentColor;
		}

		// Each triangle advances one vertex and flips its winding on alternate steps, for example
		// (0,1,2), (3,2,1), (2,3,4), so all 62 triangles keep the same facing.
		for (int i = 0; i < triangles.Length; i += 3)
		{
			int current = i / 3;
			if (i % 2 == 0)
			{
				triangles[i] = current;
				triangles[i + 1] = current + 1;
				triangles[i + 2] = current + 2;
			}
			else
			{
				triangles[i] = current + 2;
				triangles[i + 1] = current + 1;
				triangles[i + 2] = current;
			}
		}

		// Vertices are assigned before triangles, so the indices up to 63 are checked against the
		// new 64-vertex array rather than the old one.
		mesh.vertices = verticies;
		mesh.triangles = triangles;
		mesh.uv = uv;
		mesh.RecalculateNormals();

		mesh.colors = color;
	}

	/// <summary>
	/// A single quad Amp high, from x = 0 to the current length. The near end carries the current
	/// alpha and the far end half of it.
	/// </summary>
	private void RefreshMainBeam(Mesh mesh)
	{
		float currentAmp = Amp;

		Color[] colors = 
		{
			_currentColor,
			_currentColor, 
			new Color(1, 1, 1, _currentColor.a / 2),
			new Color(1, 1, 1, _currentColor.a / 2),
		};

		Vector3[] verticies =
		{
			new Vector3(0, -currentAmp / 2, 0),		
			new Vector3(0, currentAmp / 2, 0),
			new Vector3(_realLength, -currentAmp / 2, 0),
			new Vector3(_realLength, currentAmp / 2, 0),
		};

		Vector2[] uv =
		{
			_mainBeamOffset,
			new Vector2(_mainBeamOffset.x, _mainBeamEnd.y),
			new Vector2(_mainBeamEnd.x, _mainBeamOffset.y),
			_mainBeamEnd
		};

		// Two triangles, (0,1,2) and (3,2,1), cover the quad.
		int[] triangles = 
		{
			0, 1, 2, 3, 2, 1,
		};
		
		mesh.vertices = verticies;
		mesh.uv = uv;
		mesh.triangles = triangles;

		mesh.colors = colors;
		mesh.RecalculateNormals();
	}

	private void RefreshBackBeam(Mesh mesh)
	{
		// Same quad as the main beam but twice Amp high, using the back texture rectangle.
		float currentAmp = Amp * 2;
		
		Color[] colors = 
		{
			_currentColor,
			_currentColor, 
			new Color(1, 1, 1, _currentColor.a / 2),
			new Color(1, 1, 1, _currentColor.a / 2),
		};
		
		Vector3[] verticies =
		{
			new Vector3(0, -currentAmp / 2, 0),		
			new Vector3(0, currentAmp / 2, 0),
			new Vector3(_realLength, -currentAmp / 2, 0),
			new Vector3(_realLength, currentAmp / 2, 0),
		};
		
		Vector2[] uv =
		{
			_backBeamOffset,
			new Vector2(_backBeamOffset.x, _backBeamEnd.y),
			new Vector2(_backBeamEnd.x, _backBeamOffset.y),
			_backBeamEnd
		};
		
		int[] triangles = 
		{
			0, 1, 2, 3, 2, 1,
		};
		
		mesh.vertices = verticies;
		mesh.uv = uv;
		mesh.triangles = triangles;

		mesh.colors = colors;
		mesh.RecalculateNormals();
	}

	/// <summary>
	/// Each segment adds _realAngle / segments degrees of phase. Amplitude is scaled by (segments −
	/// i·Attenuation) / segments, clamped at 0, so with Attenuation 1 the vertex at i = 31 of 62
	/// gets half of Amp.
	/// </summary>
	private float GetAmp(float i, int segments, float startAngle)
	{
		float angle = _realAngle / segments;
		float addAmp = (segments - i * Attenuation)/ segments;
		if (addAmp < 0)
			addAmp = 0;
		return Mathf.Sin(Mathf.Deg2Rad * (i * angle + startAngle)) * Amp * addAmp;
	}

	public void Play()
	{
		// Calls made while a cycle is still playing are ignored, so the cycle is not restarted.
		if (_isPlayed == false)
		{
			_isPlayed = true;		
			
			// Fresh meshes replace the previous cycle's, which are destroyed, so its geometry is not
			// shown on the first frame.
			Destroy(LeftBeam.mesh);
			LeftBeam.mesh = new Mesh();
			Destroy(RightBeam.mesh);
			RightBeam.mesh = new Mesh();
			Destroy(MainBeam.mesh);
			MainBeam.mesh = new Mesh();
			Destroy(Back.mesh);
			Back.mesh = new Mesh();
			
			EnableRenderers(true);
			_currentColor = _defaultColor;
		}
	}

	private void EnableRenderers(bool enabled)
	{
		for (int i = 0; i < _renderers.Length; i++)
			_renderers[i].enabled = enabled;
	}
}
