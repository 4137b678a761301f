/*
 * Replaces one element with another after a delay. Update waits animTime, with negative values
 * clamped to 0. StartReplace then swaps the models through the engine and plays type-specific view
 * effects, and the command finishes once the countdown runs out again. Climbers keep the old
 * element and play balloon animations. Bombs get creation sounds and, for the jamming-time source,
 * an extra log entry and effect. Popcorn-bucket replacements play their own animation.
 */
using UnityEngine;

public class JammingTimeCmd : BaseCommand {

    public enum Source {
        Undefined,
        PopcornBucket,
        JammingTime,
    }

    private ElementModel _rawElement;
    private ElementModel _newElement;
    private Grid _grid;
    private bool _showScore;
    private bool _destroyOld;
    private float _timeCount;
    private Source _source;
    //步骤
    private int _step;

    public JammingTimeCmd(ElementModel rawElement, ElementModel newElement, float animTime, bool showScore = true, Source source = Source.Undefined) {
        _showScore = showScore;
        _rawElement = rawElement;
        _newElement = newElement;
        _grid = LevelController.Current.currGridView;
        _destroyOld = true;
		_timeCount = Mathf.Max(0,animTime);
		_step = 1;
		_source = source;
    }

    public override void Start() {
        base.Start();
        Init();
    }

    public override void Update(float deltaTime) {
        base.Update(deltaTime);
        this._timeCount -= deltaTime;
        if (this._timeCount <= 0) {
            if (_step == 1) {
                // _timeCount is not reset here, so step 2 normally finishes on the next frame;
                // only the popcorn-bucket path sets another 0.45 s inside StartReplace.
                StartReplace();
                _step = 2;
            } else if (_step == 2) {
                Done();
            }
        }
    }

    private void Init() {
        _destroyOld = true;
        if (_newElement.type == ElementType.Climber) {
            // The old element is not destroyed for climbers; StartReplace later looks up its view
            // to play 'change_balloon'.
            _destroyOld = false;
        }
    }

    private void StartReplace() {
		//震动显示
		_grid.ShakeCurtain(_grid.model.GetCellAt(_rawElement.position));
		//替换元素
        Engine.Instance.ReplaceElement(_rawElement, _newElement, _destroyOld, true);

        //修改视图
        Element view = LevelController.Current.currGridView.GetElement(_newElement);

        bool playBang = true;

        if (view != null) {
            if (_newElement.type == ElementType.Climber) {
                Element oldView = _grid.GetElement(_rawElement);
                view.ShowAnim("Balloon_generate", false);
                view.AddAnim("Balloon_still", true);
                oldView.ShowAnim("change_balloon", false);
                playBang = false;
            } else if (_newElement.type == ElementType.Bomb) {
                //添加音效
                if (_newElement.subType == (int)BombType.Color) {
                    SoundManager.Instance.CreateColorBomb();
                } else {
                    SoundManager.Instance.CreateStripedBomb();
                }
                view.ShowBombAnim();
                if(_source == Source.JammingTime) {
                    LevelController.Current.levelLog.AddOneBombForEventC();
                    EffectController.Current.ShowCollectBombEffetForActivity(view);
                }
            } else if (_source == Source.PopcornBucket) {
                if (_newElement.isMarkedJelly) {
                    view.ShowAnim("PopcornBucketReplace", false);
                } else {
                    view.ShowAnim("arrived", false);
                }
                playBang = false;
				_timeCount = 0.45f;
            }
        }

        // The generic bang effect plays in every case except climbers and popcorn buckets,
        // including when no view was found.
        if (playBang) {
            Vector3 pos = new Vector3(_newElement.col, _newElement.row, -1);
            EffectController.Current.ShowEffectAndDestroy("Effects/Particle/bomb/bomb", pos);
        }
        //显示
        if (_showScore) {
            // The popup is shown with a score of 0, in the new element's color.
            int score = 0;
            EffectController.Current.ShowElimScore(_newElement.row, _newElement.col, score, _newElement.color, 3);
        }
    }

    public override string ToString() {
        return "RenewalElementViewCmd";
    }
}
