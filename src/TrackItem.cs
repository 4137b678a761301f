public class TrackItem
{
}
