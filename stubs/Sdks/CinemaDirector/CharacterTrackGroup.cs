// Stand-in for Cinema Director's CharacterTrackGroup (CinemaDirector): the track group of one actor.
using UnityEngine;

namespace CinemaDirector
{
    public class CharacterTrackGroup : MonoBehaviour
    {
        public Transform Actor;
    }
}
