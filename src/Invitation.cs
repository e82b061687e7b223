/// <summary>
/// Holds one invitation's details as strings; dump logs host, room and boot value.
/// </summary>
public class Invitation  {

	public string mHost;
	public string mHostProfilePic;
	public string mRoomName;
	public string mBootValue;
	public string mSentTimeStr;

	public Invitation (){}

	public void dump(){
		LogDebug.Log("Host: "+mHost+" RoomName: "+mRoomName+" BootValue: "+mBootValue);
	}
}
