/*
 * A base component whose Execute does nothing until a subclass overrides it.
 */
using UnityEngine;

public class ProjectBaseEvent : MonoBehaviour {

    public virtual void Execute() {

    }
}
