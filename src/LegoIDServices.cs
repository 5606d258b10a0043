using UnityEngine;
using System.Collections;
using System.Xml;
using System;
using System.Collections.Generic;

/// <summary>
/// Lifecycle and delegations about LEGO ID services
/// </summary>
public class LegoIDServices : IndestructibleSingletonBehaviour<LegoIDServices>
{

    #region Strings and URLs
    public const string RESPONSE = "response";
    public const string CHECKSUM = "checksum";
    public const string LEGOIDCONFIGURATION = "legoidconfiguration";
    public const string TOKEN = "token-get";
    public const string BALANCE = "currency-balance";
    public const string DEPOSIT = "currency-deposit";
    public const string WITHDRAW = "currency-withdraw";
    public const string GETHIGHSCORE = "highscore-get";
    public const string SETHIGHSCORE = "highscore-save";
    public const string LEADERBOARD = "highscore-leaderboard";
    public const string MYLEADERBOARD = "highscore-myleaderboard";
    public const string GETSTATE = "state-get";
    public const string SETSTATE = "state-put";

    // Endpoints paths
    public const string LEGAL_PRIVACY = "/configuration/commonconfigurations/privacypolicy/endpoints/privacypolicy";
    public const string LEGAL_COOKIE = "/configuration/commonconfigurations/privacypolicy/endpoints/cookiepolicy";
    //---------------
    public const string ENDPOINTSPATH = "configuration/endpoints/";
    public const string FSLASH = "/";

    #endregion

    #region Variables

    public static string COOKIE_URL = null;
    public static string PRIVACY_URL = null;

    LegoIDManager legoIDManager = null; // legoIDManager attached in a game object in the scene

    LEGOIDCallbackHandler callBackHandler;
    LEGOIDFacade legoIDFacade; // legoidfacade attached in a game object in the scene

    Dictionary<string, string> servicesURL;

    List<LegoService> servicesQueue;    // All the requested Lego services are stored here

    LegoService onGoingService;

    public string version;
    public string retired;

    public bool ready;
    private string activeToken;

    public JsonObject legoConfig = null;

    // this is the endpoint that gets you the endpoints..
    private string endpointPath = "https://www.toyservices.example/en-us/applicationconfiguration/api/config/city/mycity/ios";

    private float m_timeout = 10f;
    private int lateAnswers = 0;    // answers still due for requests that timed out
    #endregion

    #region Callbacks
    /////////////////
    // Callbacks
    /////////////
    void Start()
    {
        Localization.language = GetLocale();
        servicesQueue = new List<LegoService>();

        legoIDFacade = LEGOIDFacade.Instance;
        callBackHandler = this.GetComponent<LEGOIDCallbackHandler>();
        servicesURL = new Dictionary<string, string> ();

        GetEndpoints ();

        Messenger<string, string>.AddListener("GetRequestComplete", OnGetRequestComplete);
        Messenger<string, string>.AddListener("PostRequestComplete", OnPostRequestComplete);
        Messenger<string, string>.AddListener("GenericPostRequestComplete", OnGenericPostRequestComplete);

        Messenger<string>.AddListener("RequestFail", OnRequestFailReceived);
        Messenger.AddListener("AuthenticationComplete", OnAuthenticationComplete);
    }

    private void OnAuthenticationComplete()
    {
    }

    #endregion //callbacks


    #region Endpoints indirection logic
    /////////////////////////////////////////
    //-- Endpoints indirection logic

    // Get the new Endpoints info for LEGOiD
    public void GetEndpoints()
    {
        // check for internet connection
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Get the endpoints
            // We want to ensure everything is working before we get the configuration endpoint
            var www = new WWW(endpointPath);
            StartCoroutine(WaitForEndpoints(www));
            return;
        }
        else
        {
            Debug.Log("NO INTERNET AVAILABILITY");
        }
    }

    /// <summary>
    /// Runs after the endpoint download finishes. On success the config URL parsed from the
    /// endpoint data drives both the manager's init and the config fetch, so ParseEndpointsData
    /// must run first.
    /// </summary>
    private IEnumerator WaitForEndpoints(WWW www)
    {
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            legoIDManager = GetComponent<LegoIDManager>();
            ParseEndpointsData(www.text);

            // Throws KeyNotFoundException if the XML was invalid or lacked the legoidconfiguration
            // tag, because ParseEndpointsData then leaves servicesURL without that key and ready
            // stays false.
            legoIDManager.InitConfig(servicesURL[LEGOIDCONFIGURATION]);

            GetConfiguration (servicesURL[LEGOIDCONFIGURATION]);

            // Set before the config download finishes; WaitForConfig sets it again and may turn it
            // back to false.
            ready = true;   
        }
        else
        {
            Debug.Log("Endpoints fetching error " + www.error);
            ready = false;
        }
    }

    public void GetConfiguration (string url)
    {
        // check for internet connection
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            var www = new WWW(url);
            StartCoroutine(WaitForConfig(www));
            return;
        }
        else
        {
            Debug.Log("NO INTERNET AVAILABILITY");
        }
    }

    private IEnumerator WaitForConfig(WWW www)
    {
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            legoIDManager = GetComponent<LegoIDManager>();
            ParseConfigData(www.text);
            ready = true;
        }
        else
        {
            Debug.Log("Config fetching error " + www.error);
            ready = false;
        }
    }

    /// <summary>
    /// A parse failure is only logged, so legoConfig keeps its previous value, which is null on
    /// first load.
    /// </summary>
    private void ParseConfigData(string data)
    {
        try
        {
            legoConfig = JSonParser.Parse(data);
        }
        catch (Exception e)
        {
            Debug.Log(e.StackTrace);
        }
    }

    /// <summary>
    /// Creates a Dictionary with the endpoints links of the services
    /// provided by LEGO
    /// </summary>
    /// <param name="data">String data.</param>
    private void ParseEndpointsData(string data)
    {
        XmlDocument xmlDoc = new XmlDocument();     // xmlDoc is the new xml document.
        // With no resolver, external entities and DTDs named in the downloaded XML are not
        // fetched.
        xmlDoc.XmlResolver = null;
        XmlNodeList xnodes;
        try
        {
            xmlDoc.LoadXml(data);
            
            // Each lookup takes the first match and throws on index 0 when a node is missing. Only
            // XmlException is caught, so a missing node escapes the method, and the entries read
            // before it stay set.
            xnodes = xmlDoc.SelectNodes("/configuration/minimumversion");
            version = xnodes[0].InnerXml;

            xnodes = xmlDoc.SelectNodes("/configuration/killswitch");
            retired = xnodes[0].InnerXml;

            xnodes = xmlDoc.SelectNodes(LEGAL_COOKIE);
            // The URLs are stored with &amp; turned back into a plain & so they can be requested
            // as-is.
            COOKIE_URL = xnodes[0].InnerXml.Replace("&amp;", "&");

            xnodes = xmlDoc.SelectNodes(LEGAL_PRIVACY);
            PRIVACY_URL = xnodes[0].InnerXml.Replace("&amp;", "&");

            //////////
            // map the endpoint to a local variable
            xnodes = xmlDoc.GetElementsByTagName(LEGOIDCONFIGURATION);
            servicesURL[LEGOIDCONFIGURATION] = xnodes[0].InnerXml.Replace("&amp;", "&");

            xnodes = xmlDoc.GetElementsByTagName(TOKEN);
            servicesURL[TOKEN] = xnodes[0].InnerXml.Replace("&amp;", "&");

            xnodes = xmlDoc.GetElementsByTagName(BALANCE);
            servicesURL[BALANCE] = xnodes[0].InnerXml.Replace("&amp;", "&");

            xnodes = xmlDoc.GetElementsByTagName(DEPOSIT);
            servicesURL[DEPOSIT] = xnodes[0].InnerXml.Replace("&amp;", "&");

            xnodes = xmlDoc.GetElementsByTagName(WITHDRAW);
            servicesURL[WITHDRAW] = xnodes[0].InnerXml.Replace("&amp;", "&");

            xnodes = xmlDoc.GetElementsByTagName(GETHIGHSCORE);
            servicesURL[GETHIGHSCORE] = xnodes[0].InnerXml.Replace("&amp;", "&");

            xnodes = xmlDoc.GetElementsByTagName(SETHIGHSCORE);
            servicesURL[SETHIGHSCORE] = xnodes[0].InnerXml.Replace("&amp;", "&");

            xnodes = xmlDoc.GetElementsByTagName(LEADERBOARD);
            servicesURL[LEADERBOARD] = xnodes[0].InnerXml.Replace("&amp;", "&");

            xnodes = xmlDoc.GetElementsByTagName(MYLEADERBOARD);
            servicesURL[MYLEADERBOARD] = xnodes[0].InnerXml.Replace("&amp;", "&");

            xnodes = xmlDoc.GetElementsByTagName(GETSTATE);
            servicesURL[GETSTATE] = xnodes[0].InnerXml.Replace("&amp;", "&");

            xnodes = xmlDoc.GetElementsByTagName(SETSTATE);
            servicesURL[SETSTATE] = xnodes[0].InnerXml.Replace("&amp;", "&");


        }
        catch (XmlException)
        {
            Debug.Log("Endpoints data is not valid xml");
        }

        return;
    }
    #endregion

    #region Services Post/Get wrappers
    /////////////////////////////////////////
    //--Services Post/Get wrappers
    // 
    // All of these methods act as wrappers that call
    // request to the services e.g.
    //  * GetToken 
    //  * GetBalance
    //  * Deposit 
    //  * Withdraw
    //  * SaveScore
    //  * etc.
    //
    // For each of these methods a service object is created.
    // The service object contains the information for throwing
    // a GET or POST request to the server.
    // 
    // * Service Object:
    //  {
    //      string: name,
    //      bool: hasTimedOut,
    //      List  args
    //  }

    // Get a token form the server
    // GetToken should be called before
    // calling any other service
    public void GetToken()
    {
        // Calls made while not authenticated are dropped silently, and nothing is queued.
        if (callBackHandler.Authenticated)
        {
            // Checked before adding: only the call that finds the queue empty starts it. Later
            // calls just append and run when the completion handlers advance the queue.
            bool isEmpty = IsServicesQueueEmpty();

            LegoService service = new LegoService();

            service.name = TOKEN;

            servicesQueue.Add(service);

            if (isEmpty)
            {
                CallNextService();
            }
        }
    }

    // Get the balance (stud amount) in the server
    public void GetBalance()
    {
        if (callBackHandler.Authenticated)
        {
            bool isEmpty = IsServicesQueueEmpty();

            LegoService service = new LegoService();

            service.name = BALANCE;

            servicesQueue.Add(service);

            if (isEmpty)
            {
                CallNextService();
            }
        }
    }

    // deposit studs from current session to the server
    public void Deposit()
    {
        if (callBackHandler.Authenticated)
        {
            bool isEmpty = IsServicesQueueEmpty();

            // To deposit studs we need a token first
            LegoService tokenService = new LegoService();

            tokenService.name = TOKEN;

            servicesQueue.Add(tokenService);

            // Prepare deposit request
            LegoService service = new LegoService();

            service.name = DEPOSIT;

            Debug.Log("Deposit " + User.instance.GetStuds());
            // The amount is read when the request is queued, not when it is sent. The handlers
            // report this amount.
            service.args.Add( User.instance.GetStuds().ToString());

            servicesQueue.Add(service);

            if (isEmpty)
            {
                CallNextService();
            }
        }
    }

    // withdraw studs from the server
    public void Withdraw(int amount)
    {
        if (callBackHandler.Authenticated)
        {
            bool isEmpty = IsServicesQueueEmpty();

            // To withdraw studs we need a token first
            LegoService tokenService = new LegoService();

            tokenService.name = TOKEN;

            servicesQueue.Add(tokenService);

            // Prepare withdraw request
            LegoService service = new LegoService();

            service.name = WITHDRAW;

            service.args.Add(amount.ToString());

            servicesQueue.Add(service);

            if (isEmpty)
            {
                CallNextService();
            }
        }
    }

    // Get current state of the user..
    public void GetState()
    {
        if (callBackHandler.Authenticated)
        {
            bool isEmpty = IsServicesQueueEmpty();

            LegoService service = new LegoService();

            service.name = GETSTATE;

            servicesQueue.Add(service);

            if (isEmpty)
            {
                CallNextService();
            }
        }
    }

    // Set current state of the user..
    public void SetState(string state)
    {
        // Unlike the other wrappers, this one does not check authentication.
        bool isEmpty = IsServicesQueueEmpty();
        
        LegoService service = new LegoService();
        
        service.name = SETSTATE;
        service.args.Add(state);
        servicesQueue.Add(service);

        if (isEmpty)
        {
            CallNextService();
        }
    }

    // Save a new score to the server
    private void SaveScore(string gameID, int score)
    {
        if (callBackHandler.Authenticated)
        {
            bool isEmpty = IsServicesQueueEmpty();

            // To save a high score we need a token first
            LegoService tokenService = new LegoService();

            tokenService.name = TOKEN;

            servicesQueue.Add(tokenService);

            // Provide detailed information about the service
            LegoService service = new LegoService();

            service.name = SETHIGHSCORE;
            service.args.Add(gameID);
            service.args.Add(score.ToString());

            servicesQueue.Add(service);

            if (isEmpty)
            {
                CallNextService();
            }
        }
    }
    #endregion //Services


    #region HTTP Request Complete Callbacks
    /////////////////////////////////////////
    //--HTTP Post and Get request callbacks


    private void OnGetRequestComplete(string response, string checksum)
    {
        // Pop-Out current service from the services list
        if (!IsLateAnswer() && servicesQueue.Count > 0)
        {
            // Token responses are masked in the log. Every other response is logged in full.
            string loggedResponse = servicesQueue[0].name == LegoIDServices.TOKEN ? "[token]" : response;
            Debug.Log("Service ended:: " + servicesQueue[0].name + "; Request data: " + loggedResponse + "," + checksum);

            // need to store token for calls..
            if (servicesQueue[0].name == LegoIDServices.TOKEN)
            {
                // Stored before the next queued request is sent, since CallNextService below uses
                // it for signed requests.
                activeToken = response;
            }

            HandleResponseFromServer(servicesQueue[0], response, checksum);

            // Removed only after handling, so the head of the queue is always the service in
            // flight. The failure and timeout handlers depend on that.
            servicesQueue.RemoveAt(0);

            if (servicesQueue.Count > 0)
            {
                Debug.Log("Next Service:: " + servicesQueue[0].name);
            }

            CallNextService();
        }
    }
    /// <summary>
    /// This and the generic variant follow the same order as OnGetRequestComplete but never store a
    /// token.
    /// </summary>
    private void OnPostRequestComplete(string response, string checksum)
    {
        if (!IsLateAnswer() && servicesQueue.Count > 0)
        {
            Debug.Log("Service ended:: " + servicesQueue[0].name + "; Request data: " + response + "," + checksum);

            HandleResponseFromServer(servicesQueue[0], response, checksum);

            servicesQueue.RemoveAt(0);

            if (servicesQueue.Count > 0)
            {
                Debug.Log("Next Service:: " + servicesQueue[0].name);
            }

            CallNextService();
        }
    }

    private void OnGenericPostRequestComplete(string response, string checksum)
    {
        if (!IsLateAnswer() && servicesQueue.Count > 0)
        {
            Debug.Log("Generic post - Service ended:: " + servicesQueue[0].name + "; Request data: " + response + "," + checksum);

            HandleResponseFromServer(servicesQueue[0], response, checksum);

            servicesQueue.RemoveAt(0);

            if (servicesQueue.Count > 0)
            {
                Debug.Log("Next Service:: " + servicesQueue[0].name);
            }

            CallNextService();
        }
    }
    #endregion //HTTP Request Complete Callbacks

    #region Call services
    ///////////////
    //Call services
    private void CallNextService()
    {
        LegoService service;
        string url = string.Empty;
        bool useGenericPost = false;

        if (servicesQueue.Count > 0)
        {
            service = servicesQueue[0];
            switch (service.name)
            {
                case BALANCE:       
                    legoIDFacade.GetRequest(servicesURL[BALANCE], "application/json");
                    break;
                case TOKEN:         
                    legoIDFacade.GetRequest(servicesURL[TOKEN], "application/json");
                    break;
                case GETSTATE:
                    legoIDFacade.GetRequest(servicesURL[GETSTATE], "application/json");
                    break;
                case DEPOSIT:        
                    // FormatUrl swaps the {placeholder} tail of the configured URL for args and
                    // the token.
                    url = FormatUrl(servicesURL[DEPOSIT], service.args, activeToken);
                    useGenericPost = true;
                    Messenger.Broadcast("ShowOverlay", MessengerMode.DONT_REQUIRE_LISTENER);
                    break;
                case WITHDRAW:       
                    url = FormatUrl(servicesURL[WITHDRAW], service.args, activeToken);
                    useGenericPost = true;
                    break;
                case SETHIGHSCORE:   
                    url = FormatUrl(servicesURL[SETHIGHSCORE], service.args, activeToken);
                    useGenericPost = true;
                    break;
                case SETSTATE:
                    url = FormatUrl(servicesURL[SETSTATE], service.args, activeToken);
                    useGenericPost = true;
                    break;
            }

            if (useGenericPost)
            {

                // calculate checksum for body content,
                // made of the service args followed by the token
                string body = string.Empty;
                for (int i = 0; i < service.args.Count; i++)
                {
                    Debug.Log("args" + i + "-" + service.args[i]);
                    body += service.args[i];
                }
                string checksum = LegoAPI.instance.CalculateChecksum(body + activeToken, LegoAPI.instance.primaryKey);

                // The request body is the UTF-8 checksum string itself, not the args.
                legoIDFacade.GenericPostRequest(url, "multipart/form-data", System.Text.Encoding.UTF8.GetBytes(checksum));
            }

            
            // Started by name so StopCoroutine("ServiceTimeout") in the response and failure
            // handlers can cancel it. Every path, including GET requests, arms one timeout.
            StartCoroutine("ServiceTimeout");

        }

    }

    #endregion //Call services

    #region Timeout handling
    private IEnumerator ServiceTimeout()
    {
        // m_timeout is 10 seconds per request.
        yield return new WaitForSeconds(m_timeout);
        HandleTimedOutRequest();
    }

    private void HandleTimedOutRequest()
    {
        // Indexes the head without a count check, which relies on the head still being present
        // while the timer runs.
        LegoService service = servicesQueue[0];
        OnRequestFailed("Request TimeOut");
        // Set after OnRequestFailed runs, so the failure branch for this service still runs. That
        // dropped it and sent the next one, so its own answer, if it still comes, is not the
        // head's: it is counted to be dropped.
        service.hasTimedOut = true;
        lateAnswers++;
    }

    // A failure that the SDK answers, unlike the timeout's own, may be a late answer.
    private void OnRequestFailReceived(string errorMsg)
    {
        if (!IsLateAnswer())
        {
            OnRequestFailed(errorMsg);
        }
    }

    private bool IsLateAnswer()
    {
        if (lateAnswers == 0)
        {
            return false;
        }
        lateAnswers--;
        return true;
    }
    #endregion

    #region Handle services responses
    ////////////////////////////////
    // Handle the reponse from the server

    private void HandleResponseFromServer(LegoService service, string response, string checksum)
    {
        StopCoroutine("ServiceTimeout");

        // Validate checksum 
        if (!service.hasTimedOut && LegoAPI.instance.ValidateChecksum(response, checksum))
        {
            switch (service.name)
            {
                case BALANCE:
                    break;
                case TOKEN:
                    break;
                case GETSTATE:
                    break;
                case DEPOSIT:
                    // The queued argument is the deposited amount.
                    int amount = int.Parse(service.args[0]);
                    Messenger<int>.Broadcast("StudsDeposited", amount);
                    Messenger<bool>.Broadcast("TransferResultReceived", true, MessengerMode.DONT_REQUIRE_LISTENER);
                    Dictionary<string,string> analytics = new Dictionary<string, string>();
                    analytics["category"] = "Stud_Transfer";
                    analytics["action"] = "Deposit succeded";
                    analytics["label"] = amount.ToString();
                    AnalyticsManager.instance.LogEvent(analytics);
                    break;
                case WITHDRAW:
                    break;
                case SETHIGHSCORE:
                    break;
                case SETSTATE:
                    break;
            }
        }
    }

    /// <summary>
    /// Modifies the url, adding the args and token in the correct order..
    /// </summary>
    /// <returns>The url.</returns>
    /// <param name="url">URL.</param>
    /// <param name="args">Arguments.</param>
    /// <param name="token">Token.</param>
    private string FormatUrl(string url, List<string> args, string token)
    {
        string [] parts = url.Split(new char[] { '{' });
        string formattedUrl = parts[0];

        for (int i=0; i < args.Count; i++)
        {
            formattedUrl += args[i];
            formattedUrl += "/";
        }
        formattedUrl += token;

        return formattedUrl;
    }

    #endregion //Handle responses


    #region Utility
    private bool IsServicesQueueEmpty()
    {
        return servicesQueue.Count == 0;
    }

    // Map the system language to an xx-yy language code
    const string ZH_CN = "zh-cn";
    const string FI_FI = "fi-fi";
    const string NO_NO = "nb-no";
    const string DA_DA = "da-dk";
    const string NL_NL = "nl-nl";
    const string FR_FR = "fr-fr";
    const string IT_IT = "it-it";
    const string JA_JP = "ja-jp";
    const string KO_KO = "ko-kr";
    const string PL_PL = "pl-pl";
    const string RU_RU = "ru-ru";
    const string SV_SV = "sv-se";
    const string CS_CS = "cs-cz";
    const string DE_DE = "de-de";
    const string ES_ES = "es-es";
    const string EN_EN = "en-us";
    const string HU_HU = "hu-hu";
    private string GetLocale()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Chinese: return ZH_CN;
            case SystemLanguage.Finnish: return FI_FI;
            case SystemLanguage.Norwegian: return NO_NO;
            case SystemLanguage.Danish: return DA_DA;
            case SystemLanguage.Dutch: return NL_NL;
            case SystemLanguage.French: return FR_FR;
            case SystemLanguage.Italian: return IT_IT;
            case SystemLanguage.Japanese: return JA_JP;
            case SystemLanguage.Korean: return KO_KO;
            case SystemLanguage.Polish: return PL_PL;
            case SystemLanguage.Russian: return RU_RU;
            case SystemLanguage.Swedish: return SV_SV;
            case SystemLanguage.Czech: return CS_CS;
            case SystemLanguage.German: return DE_DE;
            case SystemLanguage.Spanish: return ES_ES;
            case SystemLanguage.English: return EN_EN;
            case SystemLanguage.Hungarian: return HU_HU;
            // Any language not listed falls back to en-us.
            default: return EN_EN;
        }
    }

    #endregion //Utility

    /// <summary>
    /// Like the success handlers, this goes on with the next queued service.
    /// </summary>
    private void OnRequestFailed(string errorMsg)
    {
        StopCoroutine("ServiceTimeout");

        if (servicesQueue.Count > 0)
        {
            LegoService service = servicesQueue[0];
            if (!service.hasTimedOut)
            {
                switch (service.name)
                {
                    case BALANCE:
                        break;
                    case TOKEN:
                        Messenger<bool>.Broadcast("TransferResultReceived", false);
                        Messenger.Broadcast("DepositComplete", MessengerMode.DONT_REQUIRE_LISTENER);
                        // A failed token clears the whole queue, so the signed request queued
                        // behind it is never sent.
                        servicesQueue = new List<LegoService>();
                        break;
                    case GETSTATE:

                        break;
                    case DEPOSIT:
                        Messenger.Broadcast("DepositComplete", MessengerMode.DONT_REQUIRE_LISTENER);
                        Messenger<bool>.Broadcast("TransferResultReceived", false);
                        Dictionary<string,string> analytics = new Dictionary<string, string>();
                        analytics["category"] = "Stud_Transfer";
                        analytics["action"] = "Deposit failed";
                        analytics["label"] = service.args[0];
                        AnalyticsManager.instance.LogEvent(analytics);
                        // The queue is replaced first, so the RemoveAt below finds it empty and
                        // removes nothing.
                        servicesQueue = new List<LegoService>();
                        break;
                    case WITHDRAW:
                        break;
                    case SETHIGHSCORE:
                        break;
                    case SETSTATE:
                        break;
                }
            }
            // When nothing cleared the queue, only the failed head is dropped.
            if (servicesQueue.Count > 0)
            {
                servicesQueue.RemoveAt(0);
            }
            CallNextService();
        }
    }
}


/// <summary>
/// Lego service object
/// </summary>
class LegoService
{
    /// <summary>
    /// Matches one of the LegoIDServices request-name constants, which selects the URL and the
    /// handling.
    /// </summary>
    public string name;
    public bool hasTimedOut;
    /// <summary>
    /// Sent in list order. The order sets both the URL path segments and the checksum body.
    /// </summary>
    public List<string> args = new List<string>();

    public LegoService() { }
}

class ServiceQueue
{

    public ServiceQueue() { }
}
