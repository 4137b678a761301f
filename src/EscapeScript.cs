/// <summary>
/// Two one-method interfaces, plus ItemType, which skips value 6.
/// </summary>
public interface IEscape{
bool CanEscape();
}
public interface IRemove{
void Remove();
}
public enum ItemType{
None=0,
Collection=1,
Addition=2,
Element=3,
Obstacle=4,
OutElement=5,
Jam=7,
}
