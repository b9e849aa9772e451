/// <summary>
/// Declares an empty constructor and a private static instance field, nothing else.
/// </summary>
public class LayoutLevelDataHelper {

	private static LayoutLevelDataHelper _sharedInstance = null;

	public LayoutLevelDataHelper()
	{
		
	}
}
