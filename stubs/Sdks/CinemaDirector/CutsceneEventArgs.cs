// Stand-in for Cinema Director's CutsceneEventArgs (CinemaDirector).
using System;

namespace CinemaDirector
{
    public class CutsceneEventArgs : EventArgs
    {
    }
}
