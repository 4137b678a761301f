/*
 * Bit flags; Block is 7, the union of Task, Event and Tutor.
 */
using System;
[Flags]
public enum CutsceneStartType{
None=0,
Task=1,
Event=2,
Tutor=4,
Point=8,
Feedback=16,
MapNext=256,
OtherNoBlock=65536,
Block=7,
}
