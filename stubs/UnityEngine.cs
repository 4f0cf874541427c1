// Stands in for the Unity engine: the members that the game calls, and the host's side of them.
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public class GameObject
{
    public static readonly List<GameObject> all = new();
    internal readonly List<Component> components = new();
    internal bool active = true;
    public readonly Transform transform;

    public GameObject()
    {
        transform = AddComponent<Transform>();
        all.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        components.Add(new T { gameObject = this });
        return (T)components[^1];
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public void SetActive(bool value) => active = value;
}

public class Component
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component { }

public static class PlayerLoop
{
    static readonly HashSet<MonoBehaviour> started = new();

    public static void Frame(HashSet<KeyCode> keys, float mouseX, float mouseY)
    {
        (Input.before, Input.held, Input.mouseX, Input.mouseY) = (Input.held, keys, mouseX, mouseY);
        Time.time += Time.deltaTime;
        GUI.texts.Clear();
        var behaviours = GameObject.all.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        foreach (var message in new[] { "Update", "OnGUI" })
            foreach (var behaviour in behaviours.Where(b => b.gameObject.active))
            {
                if (started.Add(behaviour)) Send(behaviour, "Start");
                Send(behaviour, message);
            }
    }

    /// <summary>
    /// Only non-public instance methods are found here, so a public Update, Start or OnGUI is never
    /// called, unlike Unity, which calls them whatever their access.
    /// </summary>
    static void Send(MonoBehaviour behaviour, string message) =>
        behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(behaviour, null);
}

public enum Space { World, Self }

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    Quaternion parentRotation => parent?.rotation ?? Quaternion.identity;
    Quaternion rotation => parentRotation * localRotation;
    public Vector3 right => rotation * new Vector3(1f, 0f, 0f);
    public Vector3 forward => rotation * new Vector3(0f, 0f, 1f);

    public Vector3 position
    {
        get => (parent?.position ?? default) + parentRotation * localPosition;
        set => localPosition = parentRotation.inverse * (value - (parent?.position ?? default));
    }

    public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
    {
        var turn = Quaternion.Euler(xAngle, yAngle, zAngle);
        localRotation = relativeTo == Space.Self ? localRotation * turn : parentRotation.inverse * turn * rotation;
    }
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 up => new(0f, 1f, 0f);
    internal N.Vector3 numerics => new(x, y, z);
    internal static Vector3 From(N.Vector3 v) => new(v.X, v.Y, v.Z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.numerics + b.numerics);
    public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.numerics - b.numerics);
    public static Vector3 operator *(Vector3 a, float d) => From(a.numerics * d);
    public static Vector3 ClampMagnitude(Vector3 vector, float maxLength) => vector * Math.Min(1f, maxLength / vector.numerics.Length());
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    N.Quaternion q;
    public static Quaternion identity => new() { q = N.Quaternion.Identity };
    internal Quaternion inverse => new() { q = N.Quaternion.Inverse(q) };

    public static Quaternion Euler(float x, float y, float z) =>
        new() { q = N.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180f, x * MathF.PI / 180f, z * MathF.PI / 180f) };

    public static Quaternion operator *(Quaternion a, Quaternion b) => new() { q = a.q * b.q };

    public static Vector3 operator *(Quaternion rotation, Vector3 point) => Vector3.From(N.Vector3.Transform(point.numerics, rotation.q));
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static float Sin(float f) => MathF.Sin(f);
}

public static class Time
{
    /// <summary>
    /// timeScale starts at 0 here, not 1 as in Unity, and neither time nor deltaTime follows it.
    /// </summary>
    public static float deltaTime = 0.02f, time, timeScale;
}

public static class Application
{
    public static bool isFocused = true;
}

public static class Screen
{
    public static int width = 1280, height = 720;
}

public enum CursorLockMode { None, Locked }

public static class Cursor
{
    public static CursorLockMode lockState;
    public static bool visible;
}

// Axis-aligned.
public class BoxCollider : Component
{
    public Vector3 size;
    public bool isTrigger;

    internal bool Contains(Vector3 point) =>
        N.Vector3.Max(N.Vector3.Abs((point - transform.position).numerics) * 2f, size.numerics) == size.numerics;

    internal static IEnumerable<BoxCollider> active =>
        GameObject.all.Where(o => o.active).SelectMany(o => o.components.OfType<BoxCollider>());
}

public class CharacterController : Component
{
    public float height, radius;
    public bool isGrounded, enabled = true, detectCollisions = true;

    // Feet (at the position) that would pass down through a solid box stand on it.
    public void Move(Vector3 motion)
    {
        Vector3 from = transform.position, to = from + motion;
        isGrounded = false;
        // Only the tops of solid boxes stop motion here; height, radius and box sides play no
        // part, unlike Unity's capsule sweep.
        foreach (var box in BoxCollider.active.Where(box => !box.isTrigger))
        {
            float top = box.transform.position.y + box.size.y / 2f;
            if (from.y >= top && to.y < top && box.Contains(new Vector3(to.x, top, to.z))) (to.y, isGrounded) = (top, true);
        }
        transform.position = to;
    }
}

public enum QueryTriggerInteraction { Ignore, Collide }

public struct RaycastHit
{
    public BoxCollider collider;
}

public static class Physics
{
    // Steps along the ray; every box is on every layer.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
    {
        var boxes = BoxCollider.active.Where(box => !box.isTrigger || queryTriggerInteraction == QueryTriggerInteraction.Collide).ToList();
        hitInfo = default;
        for (float distance = 0f; distance <= maxDistance && hitInfo.collider == null; distance += 0.001f)
            hitInfo.collider = boxes.FirstOrDefault(box => box.Contains(origin + direction * distance));
        return hitInfo.collider != null;
    }
}

public enum KeyCode { Escape, F, LeftShift, Space, LeftControl, R, E, W, A, S, D, Mouse0 }

public static class Input
{
    internal static HashSet<KeyCode> held = new(), before = new();
    internal static float mouseX, mouseY;

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
    public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : mouseY;

    /// <summary>
    /// Only W, A, S and D drive these axes here, and any name but Horizontal reads as vertical;
    /// Unity's default axes also take arrow keys, and an unknown name throws.
    /// </summary>
    public static float GetAxisRaw(string axisName) => axisName == "Horizontal"
        ? (GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.A) ? 1f : 0f)
        : (GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.S) ? 1f : 0f);
}

public record struct Color(float r, float g, float b, float a)
{
    public static Color white => new(1f, 1f, 1f, 1f);
}

public record struct Rect(float x, float y, float width, float height);

public class Texture2D
{
    public static Texture2D whiteTexture = new();
}

public enum FontStyle { Normal, Bold }

public enum TextAnchor { UpperLeft, MiddleCenter }

public class GUIStyleState
{
    public Color textColor;
}

public class GUIStyle
{
    public int fontSize;
    public FontStyle fontStyle;
    public TextAnchor alignment;
    public GUIStyleState normal = new();

    public GUIStyle() { }

    public GUIStyle(GUIStyle other) =>
        (fontSize, fontStyle, alignment, normal.textColor) = (other.fontSize, other.fontStyle, other.alignment, other.normal.textColor);
}

public class GUISkin
{
    public GUIStyle label = new();
}

public static class GUI
{
    // This frame's, for the host.
    public static readonly List<string> texts = new();
    public static GUISkin skin = new();
    public static Color color;

    public static void Label(Rect position, string text, GUIStyle style) => texts.Add(text);
    /// <summary>
    /// Draws nothing in this stub, unlike Unity's GUI.
    /// </summary>
    public static void DrawTexture(Rect position, Texture2D image) { }
    public static void Box(Rect position, string text) { }

    // Only one is ever on screen: a click presses it.
    public static bool Button(Rect position, string text)
    {
        texts.Add($"[{text}]");
        // Any left click this frame presses it, wherever its rect is, unlike Unity, which needs
        // the click on the button.
        return Input.GetMouseButtonDown(0);
    }
}
