// Stand-in for Unity's UnityEngine.Input (+ Touch, TouchPhase, KeyCode): fed by Engine.Key and Engine.Mouse.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static Vector3 mousePos;
		private static bool wantButton;
		private static bool button;
		private static bool buttonDown;
		private static bool buttonUp;

		public static Vector3 mousePosition
		{
			get { return mousePos; }
		}

		public static int touchCount
		{
			// Always zero here, and touches is always empty, whereas Unity counts the fingers on
			// the screen.
			get { return 0; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		/// <summary>
		/// Only button 0 is tracked here, so right and middle buttons always read as up, while
		/// Unity reports them.
		/// </summary>
		public static bool GetMouseButton(int button)
		{
			return button == 0 && Input.button;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && buttonDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && buttonUp;
		}

		internal static void PressKey(KeyCode key)
		{
			pendingKeys.Add(key);
		}

		internal static void SetMouse(Vector3 position, bool down)
		{
			mousePos = position;
			wantButton = down;
		}

		internal static void BeginFrame()
		{
			keysDown.Clear();
			keysDown.UnionWith(pendingKeys);
			pendingKeys.Clear();
			buttonDown = wantButton && !button;
			buttonUp = !wantButton && button;
			button = wantButton;
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			buttonDown = false;
			buttonUp = false;
		}

		internal static void Reset()
		{
			pendingKeys.Clear();
			keysDown.Clear();
			mousePos = Vector3.zero;
			wantButton = false;
			button = false;
			buttonDown = false;
			buttonUp = false;
		}
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1, Mouse2
	}
}
