/*
 * CompareType lists six comparisons numbered 0 to 5; IGenerateCondition declares setup, condition
 * check, element generation, priority and cleanup methods.
 */
using System;
using QuabeRex.Utils;
[Serializable]
public enum CompareType{
Equal,
NotEqual,
Less,
LessEqual,
Greater,
GreaterEqual,
}
public interface IGenerateCondition{
bool Setup(bool startDone, bool basedOnSwap);
bool IsConditionMet();
ElementPrototype GenerateElementPrototype(GridPosition pos);
int GetPriority();
void OnDestroy();
}
