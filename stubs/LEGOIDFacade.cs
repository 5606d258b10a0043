// Replacement for the identity service's SDK (LEGOIDFacade, SCREEN_ROTATION). No sign-in service is here: LogIn
// signs in the stand-in's user (userName, publicUserId; signedIn: nobody at first). Answers go by SendMessage to
// the object and methods named in SetUpCallbackParameters, on a later frame; set-up and requests are real HTTP, and
// one made while Application.internetReachability is NotReachable answers its failed method ("Network unreachable").
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public enum SCREEN_ROTATION { LANDSCAPE_NORMAL, LANDSCAPE_INVERTED, PORTRAIT_NORMAL, PORTRAIT_INVERTED, LANDSCAPE_AUTO, PORTRAIT_AUTO, AUTO }

public class LEGOIDFacade : MonoBehaviour
{
	class Answer { public int frame, ok, failed; public string arg; public Task<string> http; public bool waited; }

	static LEGOIDFacade s_instance;
	public string userName = "CityBuilder", publicUserId = "u-1001";
	public bool signedIn;
	string m_target, m_experience;
	string[] m_methods = new string[0];
	List<Answer> m_answers = new List<Answer>();

	public static LEGOIDFacade Instance
	{
		get
		{
			if (!s_instance)
			{
				GameObject go = new GameObject("LEGOIDFacade");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<LEGOIDFacade>();
			}
			return s_instance;
		}
	}

	public bool IsSetUp { get; private set; }

	public void SetUpCallbackParameters(string objectName, string[] methodNames) { m_target = objectName; m_methods = methodNames; }
	public void SetUpLocation(Rect location) { Debug.Log("[sdk] location " + location); }
	public void SetUpConfigurationURLAndExperience(string experience, string url) { m_experience = experience; ChangeEndpointConfig(url); }
	public void ChangeEndpointConfig(string url)
	{
		Debug.Log("[sdk] set up " + m_experience + " with " + url);
		IsSetUp = false;
		Request(url, null, null, 10, 11);
	}
	public void LogIn() { Debug.Log("[sdk] log in window opens"); Reply(6, null); Reply(7, null); signedIn = true; Reply(0, UserJson()); }
	public void SignUp() { Debug.Log("[sdk] sign up window opens"); Reply(8, null); Reply(9, null); Reply(3, null); }
	public void LogOutUser() { signedIn = false; Reply(13, "{\"Data\":{\"LoggedOut\":true}}"); }
	public void GetCurrentUser() { Reply(16, UserJson()); }
	public void GetRequest(string url, string contentType) { Request(url, null, contentType, 19, 20); }
	public void GenericPostRequest(string url, string contentType, byte[] data) { Request(url, data, contentType, 28, 29); }
	public void CloseNativeWindow() { Debug.Log("[sdk] window closed"); }
	public void SetScreenOrientation(SCREEN_ROTATION rotation) { Debug.Log("[sdk] orientation " + rotation); }

	string UserJson()
	{
		return "{\"Data\":{\"UserName\":\"" + (signedIn ? userName : "") + "\",\"Authenticated\":" + (signedIn ? "true" : "false")
			+ ",\"PublicUserId\":\"" + (signedIn ? publicUserId : "") + "\"}}";
	}

	void Reply(int method, string arg) { m_answers.Add(new Answer { frame = Time.frameCount, ok = method, arg = arg }); }

	void Request(string url, byte[] data, string contentType, int ok, int failed)
	{
		Debug.Log("[sdk] " + (data == null ? "GET " : "POST ") + url);
		m_answers.Add(new Answer { frame = Time.frameCount, ok = ok, failed = failed, http = WWW.Fetch(url, data, contentType) });
	}

	void Update()
	{
		foreach (Answer a in m_answers.ToArray())
		{
			if (a.frame >= Time.frameCount) continue;
			if (a.http != null && !a.http.IsCompleted && (a.waited || !WWW.Arrived(a.http))) { a.waited = true; continue; }
			m_answers.Remove(a);
			bool failed = a.http != null && a.http.IsFaulted;
			string arg = a.http == null ? a.arg : failed ? a.http.Exception.InnerException.Message : a.http.Result;
			int method = failed ? a.failed : a.ok;
			if (method == 10) IsSetUp = true;
			GameObject target = m_target == null ? null : GameObject.Find(m_target);
			if (target == null || method >= m_methods.Length) continue;
			Debug.Log("[sdk] " + m_methods[method] + (arg == null ? "" : " " + arg));
			target.SendMessage(m_methods[method], arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
