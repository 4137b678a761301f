/*
 * Resolves one match found by the engine. Start picks a path: a 3-cell match, or one with no
 * complex element, is eliminated plainly. A magic-mirror match turns every matched element into a
 * bomb of a chosen kind and finishes at once. Any other match eliminates the cells, animates the
 * parts that merge into the complex element, and locks the complex element's cell. Update then
 * creates the complex view 0.1 s in, or a gift variant when that cell held a gift, and finishes
 * after _timeTotal, when Done removes the merged parts' views and puts the complex element into
 * its cell.
 */
using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Actions;

public class MatchCmd : BaseCommand {
	private Grid _gridView;
    private MatchInfo _info;
    private int _score;
    private List<ElementModel> _complexParts;
    private CellModel _giftModel = null;
    // 命令有效时间
    private float _timeTotal;
    // 生成复合元素的时间（点，从一开始计数）
    private float _timeToCreateComplexView;
    // 命令计时
    private float _timeCount;
    private CellModel _jamSourceCell;

    public MatchCmd(MatchInfo info, int score) {
        _gridView = LevelController.Current.currGridView;
        _info = info;
        _score = score;
        _timeToCreateComplexView = -1;
    }

    public override void Start() {
        base.Start();
        // A matched cell with jam, as found by the engine, is passed to every EliminateCell call
        // below.
        _jamSourceCell = Engine.Instance.hasJamInCellArrays(_info.matchCells);
		//默认没有强力连接
		bool linkPower = false;
        _timeCount = 0;
        int matchLen = _info.matchCells.Count;

		linkPower = _gridView.CheckLinkWithPower(_info.matchCells);

		// A 3-cell match takes the plain path even when it carries a complex element, so the
		// mirror branch is reached only by longer matches.
		if (matchLen == 3 || _info.complex == null) {
			NormalMatch(linkPower);
		} else if (_info.color == ElementColor.MagicMirror) {
			//魔镜匹配
			MagicMirrorBomb();
		} else {
            ComplexMatch(linkPower);
        }
        ShowScore();
    }
	
    public override void Update(float deltaTime) {
        base.Update(deltaTime);
        _timeCount += deltaTime;
        // 在指定的时候生成复合元素
        if (_timeToCreateComplexView > 0 && _timeCount >= _timeToCreateComplexView) {
            if (_giftModel != null) {
                ComplexBornGift();
            } else {
                ComplexBorn();
            }
            _timeToCreateComplexView = -1;
        }
        // _timeTotal is 0.334 s on the plain path, 0.4 s on the complex path, and
        // MAGIC_MIRROR_DELAY + 0.1 s after a mirror conversion.
        if (_timeCount >= _timeTotal) {
            Done();
        }
    }

    protected override void Done() {
        // 移除被消除的复合元素依附元素（在复合元素动画播放完之后才移除，所以放在Done()里）.
        if (_complexParts != null) {
            for (int i = 0, iLen = _complexParts.Count; i < iLen; i++) {
                _gridView.DestroyItem(_gridView.GetElement(_complexParts[i]));
            }
            // 然后让复合元素显示出来.
            _info.complexFixedCell.element = _info.complex;
            _info.complexFixedCell.ForbidToReceive();
        }
        base.Done();
    }

	private void NormalMatch(bool linkPower,bool mirrorMatch = false) {
		//时间设置
		float delayTime = 0.334f;
		if (mirrorMatch) {
			// Mirror conversions wait for the mirror effect before the cells may receive again.
			delayTime = ElimStripedCmd.MAGIC_MIRROR_DELAY + 0.1f;
		}
		//消除逻辑
		ElimateBorders();
		_timeTotal = delayTime;
		int matchLen = _info.matchCells.Count;
		for (int i = 0, iLen = matchLen; i < iLen; i++) {
			CellModel cell = _info.matchCells[i];
			// Each cell's score is added to the score given to the constructor; ShowScore displays
			// the total.
			_score += Engine.Instance.EliminateCell(cell, ElimSource.Match, false, _jamSourceCell);
			Engine.Instance.SetCellRecvDelayTime(cell, delayTime);
		}
	}

    //将匹配的元素转成两个全炸炸弹
    private void ConvertMatchCellsToComplexAndBombAll() {
        // Every matched element takes the complex element's type, and also its subtype when that
        // type is a bomb, before NormalMatch eliminates them all. This is used for horizontal,
        // vertical and fish complexes.
        for (int i = 0, maxLen = _info.matchCells.Count; i < maxLen; i++) {
            CellModel model = _info.matchCells[i];
            ElementType type= _info.complex.type;
            model.element.type = type;
            if (type == ElementType.Bomb) {
                model.element.subType = _info.complex.subType;
            }
        }
        SoundManager.Instance.PlayFireworkSound(SoundManager.FireworkSoundType.Explore2);
        NormalMatch(false, true);
    }


    //魔镜方形转换
    private void ConvertMagicMirrorWithSquare() {
        GridPosition fixedPos = _info.matchCells[0].pos;

        for (int i = 0, maxLen = _info.matchCells.Count; i < maxLen; i++) {
            CellModel target = _info.matchCells[i];
            int subType;
            // Cells whose DistanceTo from the first matched cell is 1 become vertical bombs; every
            // other cell becomes a horizontal bomb.
            if (fixedPos.DistanceTo(target.row, target.col) == 1) {
                subType = (int)BombType.Vertical;
            }
            else {
                subType = (int)BombType.Horizontal;
            }
            target.element.type = ElementType.Bomb;
            target.element.subType = subType;
        }
        SoundManager.Instance.PlayFireworkSound(SoundManager.FireworkSoundType.Explore1);
        NormalMatch(false, true);    
    }

    //魔镜十字转换
    private void ConvertMagicMirrorWithCross() {
        GridPosition fixedPos = _info.complexFixedCell.pos;

        for (int i = 0, maxLen = _info.matchCells.Count; i < maxLen; i++) {
            CellModel target = _info.matchCells[i];
            int subType;
            // The fixed cell becomes a cross bomb, cells sharing its row become horizontal bombs,
            // and all remaining cells become vertical bombs.
            if (target.pos == fixedPos) {
                subType = (int)BombType.Cross;
            } else if (target.pos.row == fixedPos.row) {
                subType = (int)BombType.Horizontal;
            } else {
                subType = (int)BombType.Vertical;
            }
            ElementType type = ElementType.Bomb;
            target.element.type = type;
            target.element.subType = subType;
        }
        SoundManager.Instance.PlayFireworkSound(SoundManager.FireworkSoundType.Explore3);
        NormalMatch(false, true);
    }

    //魔镜同色转换
    private void ConvertMagicMirrorWithColor() {
        int subType = 0;
        // The line's direction is read from the first two matched cells, and at least four cells
        // reach here. If they share a row, every cell becomes a horizontal bomb; otherwise every
        // cell becomes a vertical bomb.
        if (_info.matchCells[0].row == _info.matchCells[1].row) {
            subType = (int)BombType.Horizontal;
        }
        else {
            subType = (int)BombType.Vertical;
        }
        for (int i = 0, maxLen = _info.matchCells.Count; i < maxLen; i++) {
            CellModel target = _info.matchCells[i];
            ElementType type = ElementType.Bomb;
            target.element.type= type ;
            target.element.subType= subType;
        }
        SoundManager.Instance.PlayFireworkSound(SoundManager.FireworkSoundType.Explore3);
        NormalMatch(false, true); 
    }


	//魔镜炸弹特效
	private void MagicMirrorBomb() {
        if (_info.complex.type == ElementType.Bomb) {
            // 炸弹
            switch ((BombType)_info.complex.subType) {
                case BombType.Color: 
                    ConvertMagicMirrorWithColor();
                    break;
                case BombType.Horizontal:
                    ConvertMatchCellsToComplexAndBombAll();
                    break;
                case BombType.Vertical:
                    ConvertMatchCellsToComplexAndBombAll();
                    break;
                case BombType.Square:
                    ConvertMagicMirrorWithSquare();
                    break;
                case BombType.Cross:
                    ConvertMagicMirrorWithCross();
                    break;
            }
        } else if (_info.complex.type == ElementType.Fish) {
            // 小鱼
            ConvertMatchCellsToComplexAndBombAll();
        } else {
            MTDebug.LogError(_info.complex.type);
        }
        //命令结束
        Done();
    }

	//复合元素消除
	private void ComplexMatch(bool linkPower) {
		//处理边界
		ElimateBorders();
        // 查找复合元素是否存在礼盒
        CheckGift();
		//时间设置
        _timeTotal = 0.4f;
        _complexParts = new List<ElementModel>();
        for (int i = 0, maxLen = _info.matchCells.Count; i < maxLen; i++) {
            CellModel cell = _info.matchCells[i];
            // Cells whose element can merge are collected as parts, and the flag tells
            // EliminateCell that they form the complex. The fixed cell skips the receive delay
            // because it is handled by WaitToReceive below and ForbidToReceive in Done.
            bool formComplex = CanCellFormComplex(cell);
            if (formComplex) {
                _complexParts.Add(cell.element);
            }
            _score += Engine.Instance.EliminateCell(cell, ElimSource.Match, formComplex, _jamSourceCell);
            if (cell != _info.complexFixedCell) {
                Engine.Instance.SetCellRecvDelayTime(cell, _timeTotal);
            }
        }
        if (_complexParts.Count > 0) {
            FormComplex(_complexParts);
        }
        // 将要新生成的复合元素的单元格锁住.
        _info.complexFixedCell.WaitToReceive();
        // 指定在播放了0.1秒后生成复合元素视图
        _timeToCreateComplexView = 0.1f;
    }

	private void ElimateBorders() {
		Engine engine = Engine.Instance;
        List<BorderModel> borders = engine.grid.GetRectBorders(_info.matchCells, false);
		for (int i = 0; i < borders.Count; i++) {
			engine.EliminateBorder(borders[i]);
		}
	}
	
    // 做一个形变
    private void FormComplex(List<ElementModel> parts) {
        GridPosition target = _info.complexFixedCell.pos;
        for (int i = 0, len = parts.Count; i < len; i++) {
            ElementModel model = parts[i];
            Element p = _gridView.GetElement(model);
            Transform tf = p.transform;
            float scale = tf.localScale.x;
            float z = tf.localPosition.z;
            p.ShowGroup();

            var scaleTo = new MTScaleTo(0.1f, scale * 0.7f);
            var moveTo = new MTMoveTo(0.1f, new Vector3(target.col, target.row, z));
            var fadeOut = new MTSpineFadeOut(0.1f);
            // Each part shrinks to 70% and fades over 0.1 s. Parts not already on the fixed cell
            // also slide to it during the shrink, keeping their own z. The 0.1 s matches the time
            // ComplexMatch sets for creating the complex view.
            if (model.row == target.row && model.col == target.col) {
                p.RunActions(scaleTo, fadeOut);
            } else {
                p.RunActions(
                    new MTSpawn(moveTo, scaleTo),
                    fadeOut
                );
            }
        }
    }

    // 生成复合元素视图
    private void ComplexBorn() {
        _info.complex.SetPosition(_info.complexFixedCell.row, _info.complexFixedCell.col);

        Element complexView = AssetUtility.CreateElement(_info.complex);
        // 添加复合元素
        _gridView.AddItem(complexView);
        EffectController.Current.PlayComplexBornEffect(complexView);
        // bombCreated counts only bombs made while the level is in its Playing step; the activity
        // effect and the event counter below run for any bomb.
        if (_info.complex.isBomb && LevelController.Current.PlayStep == LevelPlayStep.Playing) {
            LevelController.Current.levelLog.bombCreated++;
        }
        if (_info.complex.isBomb) {
            EffectController.Current.ShowCollectBombEffetForActivity(complexView);
			LevelController.Current.levelLog.AddOneBombForEventC();
        }
    }

    /// <summary>
    /// Used when the fixed cell held a gift. This path does no bomb counting and runs the engine's
    /// gift handling instead.
    /// </summary>
    private void ComplexBornGift() {
        _info.complex.SetPosition(_info.complexFixedCell.row, _info.complexFixedCell.col);

        Element complexView = AssetUtility.CreateElement(_info.complex);
        // 添加复合元素
        _gridView.AddItem(complexView);
        EffectController.Current.PlayComplexBornEffect(complexView);
        //礼物触发
        Engine.Instance.GiftComplex();
    }

    //查询礼物
    private void CheckGift() {
        if (_info.complexFixedCell != null && _info.complexFixedCell.element != null && _info.complexFixedCell.element.type == ElementType.Gift) {
            _giftModel = _info.complexFixedCell;
        }
    }


    /// <summary>
    /// A cell can merge only if it has no obstacle, or an obstacle that lets elimination pass, and
    /// its element is jelly or marked jelly.
    /// </summary>
    private bool CanCellFormComplex(CellModel cell) {
        if (cell.HasObstacle() && !cell.obstacle.isPassElim) {
            return false;
        }
        if (!cell.element.IsJellyOrMarkedJelly) {
            return false;
        }
        return true;
    }

    private void ShowScore() {
        CellModel adjacentModel = _info.complexFixedCell;
        List<CellModel> models = _info.matchCells;
        // The popup sits on the complex cell when there is one, otherwise at the mean position of
        // the matched cells. E.g. cells at (2,1), (2,2) and (2,3) give row 2, col 2. matchNo is
        // the engine's match count capped at 6.
        float row = -1f, col = -1f;
        if (adjacentModel != null) {
            row = adjacentModel.row;
            col = adjacentModel.col;
        }
        else {
            row = 0;
            col = 0;
            for (int i = 0, maxI = models.Count; i < maxI; i++) {
                CellModel model = models[i];
                row += model.row;
                col += model.col;
            }
            row /= models.Count;
            col /= models.Count;
        }
        ElementColor color = _info.color;
        int matchNo = Mathf.Min(6, Engine.Instance.matchCount);
        EffectController.Current.ShowElimScore(row, col, _score, color, matchNo);
    }
}
