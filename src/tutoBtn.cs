using System;
using UnityEngine;

public class tutoBtn : MonoBehaviour
{
    public GameObject ActiveLayer;
    public GameObject MaskLayer;
    public GameObject Arrow;
    public GameObject OverBox;

    public Action touchDown;
    public Action onBottomPanelClick;

    public void InitLayer(TutorLayer layer)
    {
        throw new NotImplementedException();
    }

    public void SetTitle(string title)
    {
        throw new NotImplementedException();
    }

    public void SetContent(string content)
    {
        throw new NotImplementedException();
    }

    public void SetTutorImage(string img)
    {
        throw new NotImplementedException();
    }

    public void SetNpcWithId(int npcId)
    {
        throw new NotImplementedException();
    }

    public void SetContinueVis(bool visible)
    {
        throw new NotImplementedException();
    }

    public void SetMakeVis(bool visible)
    {
        throw new NotImplementedException();
    }

    public void SetMaskSize(int maskType)
    {
        throw new NotImplementedException();
    }

    public void SetHandVis(bool visible)
    {
        throw new NotImplementedException();
    }

    public void ShowBottomPanel(bool show)
    {
        throw new NotImplementedException();
    }

    public void ShowCenterPanel(bool show)
    {
        throw new NotImplementedException();
    }

    public void SetBottomPanelPos(int pos, float offset)
    {
        throw new NotImplementedException();
    }

    public void SetArrowDir(int dir, int type)
    {
        throw new NotImplementedException();
    }

    public void StartHandMove(Vector3 from, Vector3 to)
    {
        throw new NotImplementedException();
    }

    public void DebugSetCurrentMaxLv()
    {
        throw new NotImplementedException();
    }
}
