/*
 * Board item holding a direction vector, from which it derives an adjacent target cell.
 */
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

public class OutBubbleNozzleModel : ItemModel {
    
    public Vector2 direction;

    public OutBubbleNozzleModel(OutBubbleNozzleConfig conf) {
        _row = conf.row;
        _col = conf.col;
        direction = conf.direction;
        _name = "OutBubbleNozzle:" + _row + "_" + _col;
    }

    public GridPosition targetPos {
        get {
            // The x component shifts the column and y shifts the row, so (1,0) at 2_3 gives 2_4.
            return new GridPosition(_row + (int)direction.y, _col + (int)direction.x);
        }
    }

    public override string ToString() {
        return this._name;
    }
}
