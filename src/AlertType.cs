/*
 * Three alert kinds numbered zero to two; the default value is Close.
 */
using UnityEngine;
public enum AlertType{
Close=0,
OK=1,
CloseOK=2,
}
