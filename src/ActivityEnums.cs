/// <summary>
/// Stop is an alias of Closed, both zero; default is Closed.
/// </summary>
public enum ActivityStatus{
Closed=0,
Opened=1,
Started=2,
Completed=3,
Stop=Closed,
}
public enum ActivityType{
EasterDay=0,
DailyEvent_FoodTruck_A=1,
DailyEvent_SaveMoney=2,
DailyEvent_Balloon=3,
}
