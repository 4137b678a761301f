/*
 * Opens and closes a door by tracking Player-tagged colliders inside its trigger and playing
 * Animator states when their number changes. The trigger callbacks maintain the set. While the map
 * scene is active, FixedUpdate prunes destroyed or inactive entries, recounts, and chooses whether
 * to open or close.
 */
using UnityEngine;
using System.Collections.Generic;
using QuabeRex;

public class MapAutoDoor : MonoBehaviour {

    public Animator Animator { get; private set; }

    private int _lastCharactorsCount = 0;

    private HashSet<Collider> _charactors = new HashSet<Collider>();

    private HashSet<Collider> _temp = new HashSet<Collider>();

    public bool IsAnims(params string[] animNames)
    {
        AnimatorStateInfo state = Animator.GetCurrentAnimatorStateInfo(0);
        for (int i = 0; i < animNames.Length; i++ )
        {
            if (state.IsName(animNames[i]))
            {
                return true;
            }
        }
        return false;
    }

    void Awake()
    {
        Animator = gameObject.GetComponent<Animator>();       
    }

    void FixedUpdate()
    {
        if (!QuabeRex.Singleton<GameManager>.Instance.IsActiveMapScene())
        {
            return;
        }
        int count = 0;
        // Stale entries are collected in _temp and removed afterwards because a HashSet cannot be
        // modified while it is being enumerated.
        _temp.Clear();
        foreach (Collider col in _charactors)
        {            
            if (col != null && col.gameObject != null && col.gameObject.activeSelf)
            {
                ++count;
            }
            else
            {
                _temp.Add(col);
            }
        }
        foreach (Collider col in _temp)
        {
            _charactors.Remove(col);
        }
        // Any change in count triggers an action: going from 0 to 1 opens and going back to 0
        // closes. Going from 1 to 2 calls OpenDoor again, which plays nothing unless the door is
        // closed or closing.
        if (_lastCharactorsCount != count)
        {
            _lastCharactorsCount = count;
            if (count == 0)
            {
                CloseDoor();
            }
            else
            {
                OpenDoor();
            }
        }
    }

    void OnDisable()
    {
        // -1 never equals a real count, so the first FixedUpdate after re-enabling always
        // reapplies the open or closed state.
        _lastCharactorsCount = -1;
    }

    void OpenDoor()
    {
        if (IsAnims("Door_Close", "Door_Closeing"))
        {
            Animator.Play("Door_Opening");
        }
    }

    void CloseDoor()
    {
        if (IsAnims("Door_Open", "Door_Opening"))
        {            
            Animator.Play("Door_Closeing");
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag.CompareTo("Player") == 0)
        {
            if (!_charactors.Contains(other))
            {
                _charactors.Add(other);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        _charactors.Remove(other);
    }
}
