/*
 * AddToActor creates the emoji under the actor's head root, from its prefab or as a bare object,
 * and makes sure it has this component. Show sets the offset and the timers, Update runs down the
 * delay and then the show time, and Hide destroys the object.
 */
using UnityEngine;

/// <summary>
/// An emoji floating over a map character's head: shown after its delay, for showTime seconds
/// (or until hidden when showTime is not above zero); timers stop while paused.
/// </summary>
public class FloatingEmoji : MonoBehaviour
{
    private const string PrefabPath = "Map/FloatingEmoji";

    private float _delay;
    private float _timeLeft;
    /// <summary>
    /// Starts hidden, so Update does nothing until Show is called.
    /// </summary>
    private bool _hided = true;
    private bool _paused;

    public static FloatingEmoji AddToActor(MapCharactorObject actor)
    {
        GameObject go = AssetUtility.InstantiatePrefab(PrefabPath);
        if (go == null)
            go = new GameObject("FloatingEmoji");
        // false keeps the local transform, so the offset from Show is relative to the head root.
        go.transform.SetParent(actor.headRoot.transform, false);
        FloatingEmoji emoji = go.GetComponent<FloatingEmoji>();
        if (emoji == null)
            emoji = go.AddComponent<FloatingEmoji>();
        return emoji;
    }

    public void Show(FloatEmojiType type, float showTime, Vector3 offset, float delay, bool loop)
    {
        transform.localPosition = offset;
        _delay = delay;
        _timeLeft = showTime;
        _hided = false;
    }

    public void Hide()
    {
        _hided = true;
        // Unity's null check is false once the object is destroyed, so a second Hide only sets the
        // flag.
        if (this != null)
            Destroy(gameObject);
    }

    public bool IsHided()
    {
        return _hided;
    }

    public void PauseOrResume(bool pause)
    {
        _paused = pause;
    }

    void Update()
    {
        if (_hided || _paused)
            return;
        if (_delay > 0)
        {
            _delay -= Time.deltaTime;
            if (_delay > 0)
                return;
        }
        // E.g. delay 0.2 and showTime 1 hide it about 1.2 s after Show; showTime 0 keeps it until
        // Hide is called.
        if (_timeLeft > 0)
        {
            _timeLeft -= Time.deltaTime;
            if (_timeLeft <= 0)
                Hide();
        }
    }
}
