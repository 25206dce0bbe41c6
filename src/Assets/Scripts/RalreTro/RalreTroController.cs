/*
 * Keeps a persistent Unity object that logs the player into the backend and tracks whether the
 * backend's health endpoint answers. Awake resets the shared statics, restores the stored login id
 * from PlayerPrefs and starts a coroutine. That coroutine waits for MainController's internet flag
 * and a non-empty LOGIN_ID, then calls BackEndClientAPI.DoLogin. Success saves the returned beuid
 * and raises onLoginDone, while failure schedules a retry. The static CheckConnection throttles
 * health probes, which finish asynchronously and report through a static flag that later checks
 * read.
 */
using UnityEngine;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using RalreTro;
using RalreTro.ClientModels;

public class RalreTroController : MonoBehaviour {

    public delegate void LoginDone(int user_id);
    public static event LoginDone onLoginDone;

    private static RalreTroController _instance;
    public static RalreTroController instance {
        get {
            return _instance;
        }
    }
    protected bool initialized = false;
	private string _deviceID;
	private bool _flag_deviceKeyExists = true;
	private static bool _isProduction;
	private static bool _isPreproduction;
	public static string LOGIN_ID;
	/// <summary>
	/// Written by OnHealthResponse on the thread that completes the web request and read by
	/// CheckConnection, so it holds the result of the last finished probe, not of one still
	/// running.
	/// </summary>
	private static bool _isInternetConnection;
	private static float _timeLastCheckConnection;
	private static bool _checkConnectionAgain;
	private static WWW _www;
	private static HttpWebRequest _webRequest;

    private void Awake()
    {
      
        if (Application.isPlaying) DontDestroyOnLoad(gameObject);
        if (_instance == null) _instance = this; 
        else DestroyImmediate(gameObject);
		// Statics outlive the object, so each Awake resets them; LOGIN_ID is cleared here before
		// GetBeuidPlayerPrefs reads the stored value back at the end.
		LOGIN_ID = string.Empty;
		_isInternetConnection = false;
		_timeLastCheckConnection = 0;
		_checkConnectionAgain = true;
		_isProduction = Renmera_script.IsProduction();
		_isPreproduction = Renmera_script.IsPreproduction();
        ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
        _webRequest = (HttpWebRequest)WebRequest.Create(BackEndSettings.GetFullUrl("health"));
        GetBeuidPlayerPrefs();
    }

	private void DoLogin(){
		CancelInvoke("DoLogin");
		StartCoroutine(LoginToBackEnd());
	}

	private IEnumerator LoginToBackEnd() {
        // Polls once per Renmera_script.Wait1Secs yield until both conditions hold; if no id was
        // stored and nothing else sets LOGIN_ID, the loop keeps waiting.
        do {
			yield return Renmera_script.Wait1Secs;
		} while (!MainController.instance.InternetAvailable || string.IsNullOrEmpty(LOGIN_ID));
		//----- Login to RalreTro -----
		BackEndClientAPI.DoLogin(
			result => {
				// A zero id counts as a failed login: the exception is thrown inside the success
				// callback, so LOGIN_ID, PlayerPrefs and onLoginDone are left untouched.
				if (result.id == 0)
					throw new System.Exception("user_id = 0");
				if(MainController.instance.DEBUGLOG)
					Debug.Log("[RalreTro] Loged into RalreTro ");
                    // The returned beuid replaces the id in memory and in PlayerPrefs, under the
                    // key GetBeuidPlayerPrefs reads on the next start.
                    LOGIN_ID = result.beuid;
                    PlayerPrefs.SetString("magnateloginid", result.beuid);
				if (onLoginDone != null) 
					onLoginDone(result.id);
				
			},
			error =>{
				if (MainController.instance.DEBUGLOG)
					Debug.Log("[RalreTro] ERROR LOGIN!: " + error.GenerateErrorReport());
				// Retries the whole login after five seconds through DoLogin, which first cancels
				// any pending Invoke of itself so retries don't stack.
				Invoke("DoLogin",5);
			}
		);

	}
	/// <summary>
	/// Example: at t=10 the flag is false, so a probe is sent and the old false is returned; the
	/// response sets the flag true; a call at t=11 is within two seconds and connected, so it
	/// returns true without a probe. The timestamp moves on every call, so the two seconds count
	/// from the previous call.
	/// </summary>
	public static bool CheckConnection(){
		_checkConnectionAgain = false;
		if(Time.time - _timeLastCheckConnection > 2f)
			_checkConnectionAgain = true;
		else if(_isInternetConnection)
			_checkConnectionAgain = false;
		else
			_checkConnectionAgain = true;
		_timeLastCheckConnection = Time.time;
		if(_checkConnectionAgain == true){
            if (CheckInternetConnection() == true) {
				_isInternetConnection = true;
				return true;
			}else{
				_isInternetConnection = false;
				return false;
			}
		}
		return true;
	}
	private static bool CheckInternetConnection() {
		try { 
            _webRequest = (HttpWebRequest)WebRequest.Create(BackEndSettings.GetFullUrl("health"));
            // The response is handled later in OnHealthResponse; the value returned below was left
            // by an earlier probe, so a change shows up one check late.
            _webRequest.BeginGetResponse(OnHealthResponse, _webRequest);
            return _isInternetConnection;
		} catch {
			return false;
		}
	}
	private static void OnHealthResponse(System.IAsyncResult ar) {
		var request = (HttpWebRequest)ar.AsyncState;
		try {
            using (var response = (HttpWebResponse)request.EndGetResponse(ar))
                _isInternetConnection = response.StatusCode < HttpStatusCode.OK || (int)response.StatusCode >= 299 ? false : true;
		} catch {
			_isInternetConnection = false;
		}
	}
	public static bool IsProduction(){
		return _isProduction;
	}
	public static bool IsPreproduction(){
		return _isPreproduction;
	}
    private static bool RemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {

        if (sslPolicyErrors == SslPolicyErrors.None)
            return true;

        bool flag = true;
        string proceedMessage = "The server could not be validated for the following reason(s):" + "\r\n";
        if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateNotAvailable) == SslPolicyErrors.RemoteCertificateNotAvailable)
        {

            proceedMessage = proceedMessage + "\r\n    -The server did not present a certificate." + "\r\n";
            flag = false;
        }
        else {
            if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateNameMismatch) == SslPolicyErrors.RemoteCertificateNameMismatch)
            {

                proceedMessage = proceedMessage + "\r\n    -The certificate name does not match the authenticated name." + "\r\n";
                flag = false;
            }

            if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateChainErrors) == SslPolicyErrors.RemoteCertificateChainErrors)
            {

		        foreach (X509ChainStatus chainStatus in chain.ChainStatus) {
		            if (chainStatus.Status != X509ChainStatusFlags.RevocationStatusUnknown && chainStatus.Status != X509ChainStatusFlags.OfflineRevocation)
		                break;

		            if (chainStatus.Status != X509ChainStatusFlags.NoError) {
		                proceedMessage = proceedMessage + "\r\n    -" + chainStatus.StatusInformation;
		                flag = false;
		            }
		        }

            }
        }

        if (!flag) {
            proceedMessage = proceedMessage + "\r\nDo you wish to override the security check?";
            flag = true;
        }

        if(!flag)
        	Debug.Log("--------------->" + proceedMessage); 
        return flag;

    }

	/// <summary>
	/// Restores the id from a previous successful login, then starts the login either way.
	/// </summary>
	private void GetBeuidPlayerPrefs(){
        if (PlayerPrefs.HasKey("magnateloginid"))
        {
            LOGIN_ID = PlayerPrefs.GetString("magnateloginid");
           
        }
        DoLogin();
	}
	public string GetDeviceID(){
		return SystemInfo.deviceUniqueIdentifier;
	}
}
