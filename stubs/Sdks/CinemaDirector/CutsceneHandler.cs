// Stand-in for Cinema Director's CutsceneHandler (CinemaDirector): the handler type of the Cutscene events.
namespace CinemaDirector
{
    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);
}
