/*
 * Plays out a hit on an umbrella element. Start records the side-eliminating color and refreshes
 * HP, and only when the element is dead does PrepareBoom arm two timelines that Update drives
 * together. One timeline steps the view through a layer change, a selection particle, an explosion
 * and an optional collect animation. The other clears square rings of active cells spreading
 * outward from the element's range, one ring every BOOM_DELAY seconds. The command finishes once
 * both timelines have stopped, so an umbrella that is still alive finishes on its first Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElimUmbrellaCmd : BaseCommand {

    protected ElementModel _element;
    protected Element _view;
    
    private GridModel _grid;
    private int _elimRange;
    private int _maxRange;
    private int _targetIndex;
    private GridRange _elementRange;
    private ElementColor _sideElimColor;
    private List<CellModel> _hitCells;

    private float _delay;
    private float _viewCount;
    private int _viewStep;

    private readonly float ElIM_ANIM_DURATION = 0.78f;
    private readonly float COLOR_BOMB_DELAY = 1.31f;
    private readonly float BOOM_DELAY = 0.20f;

    public ElimUmbrellaCmd(ElementModel element, ElementColor sideElimColor, int targetIndex) {
        _element = element;
        _grid = LevelController.Current.level.currentGrid;
        _view = LevelController.Current.currGridView.GetElement(_element);
        _elimRange = 0;
        // Together with _elimRange 0, a _maxRange of -1 keeps the ring loop off, and _viewCount -1
        // keeps the view loop off, until PrepareBoom sets both.
        _maxRange = -1; 
        _sideElimColor = sideElimColor;
        _targetIndex = targetIndex;
        _viewCount = -1f; 
    }

    public override void Start() {
        base.Start();

        if (_sideElimColor != ElementColor.Unknown) {
            _element.umbrellaColorsToGet.Remove(_sideElimColor);
            _element.umbrellaColorsGot.Add(_sideElimColor);
        }

        // When lastHp differs from hp, this hit cost HP, so the view is refreshed and the
        // collected-color count is synced to the list just updated.
        if (_element.lastHp != _element.hp) {
            _view.OnHPChange();
            _element.umbrellaColorsNum = _element.umbrellaColorsGot.Count;
        }

        if (_element.isDead) { 
            // Holds the element's cells for the whole sequence: 0.78 + 1.31 + 0.20 = 2.29 s, which
            // is the first ring's time plus one ring step.
            Engine.Instance.SetCellRecvDelayTime(_element.range, ElIM_ANIM_DURATION + COLOR_BOMB_DELAY + BOOM_DELAY);
            PrepareBoom(); 
        }
    }

    private void AddElimParticle() {
        var particle = AssetUtility.InstantiatePrefab("Effects/Particle/Umbrella/Umbrella_eliminate", true, true);
        particle.transform.SetParent(_view.anim.transform.GetChild(0));
        particle.transform.localPosition = Vector3.zero;
        particle.transform.localEulerAngles = Vector3.zero;
        particle.transform.localScale = Vector3.one;        
        SoundManager.Instance.PlayUmbrellaSound(SoundManager.UmbrellaSoundType.Celected);
    }

    private void PlayBoomParticle() {
        Vector3 pos = new Vector3(_element.col + 0.5f, _element.row + 0.5f, 0f);
        EffectController.Current.ShowEffectAndDestroy("Effects/Particle/Color_ColorBomb_hop/ColorBomb_ColorBomb_2", pos, 0f, 2f);
        SoundManager.Instance.PlayUmbrellaSound(SoundManager.UmbrellaSoundType.Explosion, 0.25f);
    }

    private void PrepareBoom() {
        _elementRange = _element.range;
        _elimRange = 1;
        _delay = ElIM_ANIM_DURATION + COLOR_BOMB_DELAY;
        _hitCells = new List<CellModel>();

        // 计算消除范围
        GridRange activeRange = _grid.activeRange;
        // Largest gap, in rows, between the element's range and either edge of the active range;
        // the next line does the same in columns. E.g. active rows 0..8 and element rows 3..4 give
        // max(3, 4) = 4.
        int hCells = Mathf.Max(_elementRange.minRow - activeRange.minRow, activeRange.maxRow - _elementRange.maxRow);
        int vCells = Mathf.Max(_elementRange.minCol - activeRange.minCol, activeRange.maxCol - _elementRange.maxCol);
        // Number of rings, so that the last ring reaches the farthest active edge. With both gaps
        // at 4, rings 1..4 are cleared at 2.09, 2.29, 2.49 and 2.69 s.
        _maxRange = Mathf.Max(hCells, vCells);

        _viewCount = ElIM_ANIM_DURATION;
        _viewStep = 1;
    }

	public override void Update(float deltaTime) {
        base.Update(deltaTime);

        bool working = false; 

        if (_viewCount >= 0f) {
            working = true; 
            _viewCount -= deltaTime;
            // Each stage fires when its countdown drops below zero: stage 1 at 0.78 s, stage 2
            // 1.31 s later, stage 3 0.15 s after that. Stage 3 sets no new countdown, so
            // _viewCount stays negative and this block stops.
            if (_viewCount < 0f) {
                if (_viewStep == 1) {
                    LevelController.Current.currGridView.SetBetweenItemTopAndEffect(_view.transform);
                    AddElimParticle();
                    _viewCount = COLOR_BOMB_DELAY;
                }
                else if (_viewStep == 2) {
                    PlayBoomParticle();
                    _viewCount = 0.15f;
                }
                else if (_targetIndex >= 0) {
                    _view.ShowCollectAnim(_targetIndex);
                }
                _viewStep += 1;
            }
        }

        // _elimRange runs from 1 to _maxRange. After the last ring, ElimCurRange pushes it past
        // _maxRange and this block stops.
        if (_elimRange <= _maxRange) {
            _delay -= deltaTime;
            if (_delay < 0f) {
                ElimCurRange();
                _delay = BOOM_DELAY;
            }
            working = true;
        }

        // Reached only when neither timeline did any work this frame.
        if (!working) {
            Done();
        }
    }

    /// <summary>
    /// Gathers only the border cells of the element's range grown by _elimRange on each side,
    /// skipping positions with no active cell. It then eliminates them and triggers side
    /// elimination once for the whole ring. E.g. a 2x2 element at rows and columns 3..4 with ring 1
    /// covers rows and columns 2..5, whose 12 border cells form the ring.
    /// </summary>
    private void ElimCurRange() {
        int minRow = _elementRange.minRow - _elimRange;
        int maxRow = _elementRange.maxRow + _elimRange;
        int minCol = _elementRange.minCol - _elimRange;
        int maxCol = _elementRange.maxCol + _elimRange;

        _hitCells.Clear();

        for (int i = minRow; i <= maxRow; i++) {
            for (int j = minCol; j <= maxCol; j++) {
                if (i == minRow || i == maxRow || j == minCol || j == maxCol) {
                    CellModel cell = _grid.GetActiveCellAt(i, j);
                    if (cell != null) {
                        _hitCells.Add(cell);
                    }
                }
            }
        }

        for (int i = 0; i < _hitCells.Count; ++i) {
            ElimCellAt(_hitCells[i]);
        }

        Engine.Instance.StartSideEliminate();
        _elimRange++;
    }

    /// <summary>
    /// The shown color is read before elimination, so the score popup uses the cell's color as it
    /// was. Each hit cell is then held for 1.2 s.
    /// </summary>
    private void ElimCellAt(CellModel cell) {
		ElementColor color = cell.showedColor;
		int score = Engine.Instance.EliminateCell(cell, ElimSource.Umbrella);
        Engine.Instance.SetCellRecvDelayTime(cell, 1.2f);
        EffectController.Current.ShowElimScore(cell.row, cell.col, score, color, 1);
    }

    protected override void Done() {
        base.Done();
    }
}
