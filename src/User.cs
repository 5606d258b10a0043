/// <summary>
/// The player of this session: the signed-in user's id and the studs earned so far.
/// </summary>
public class User
{
	public static readonly User instance = new User();
	
	public string userId;
	
	private int m_studs;
	
	public int GetStuds()
	{
		return m_studs;
	}
	
	public void AddStuds(int studs)
	{
		m_studs += studs;
	}
}
