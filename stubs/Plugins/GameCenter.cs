// Stand-in for the iOS Game Center plug-in's score entry. The one caller only keeps a list of
// them and reads no member, so the type carries none.
public class GameCenterScore
{
}
