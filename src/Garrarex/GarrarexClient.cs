/*
 * Keeps one client object alive across scenes and drives ApiClient from it. Start creates the
 * ApiClient. If an access token is saved in PlayerPrefs it opens a session with it; otherwise it
 * registers the device, saves the token that comes back, and then opens a session. Pausing the app
 * sends a session update with the name of the active scene, and resuming opens a new session.
 * Other components queue gaze events through CreateEvent, and Update sends the buffered events
 * about every 30 seconds once a token exists. Every request runs as a coroutine on this
 * MonoBehaviour.
 */
using UnityEngine;
using UnityEngine.VR;
using UnityEngine.SceneManagement;
using System;

namespace Garrarex {
    public class GarrarexClient : MonoBehaviour {
        [SerializeField]
        private string Hostname;

        [SerializeField]
        private string HostnameDevelopment;

        /// <summary>
        /// PlayerPrefs key under which the token is kept between launches.
        /// </summary>
        private const string GARRAREX_ACCESS_TOKEN = "GARRAREX_ACCESS_TOKEN";

        private const string STAGING_GARRAREX_APP_ID =
            "YOUR_STAGING_APP_ID";

        private const string PRODUCTION_GARRAREX_APP_ID =
            "YOUR_PRODUCTION_APP_ID";

        private ApiClient apiClient;

        /// <summary>
        /// Seconds between event flushes.
        /// </summary>
        private float flushCreateEventThreshold = 30.0f;
        /// <summary>
        /// Time counted since the last flush, built up from frame deltas.
        /// </summary>
        private float flushCreateEventDuration = 0.0f;

        /// <summary>
        /// Null until CreateSession succeeds; UpdateSession skips its request while it is null.
        /// </summary>
        private string sessionToken;

        /// <summary>
        /// Set in Awake; other components reach the client through this field.
        /// </summary>
        public static GarrarexClient instance;

        /// <summary>
        /// The first instance is kept and survives scene loads. Any later copy destroys its own
        /// GameObject, so there is only one event buffer and one session.
        /// </summary>
        void Awake() {
            if (instance == null) {
                instance = this;
                DontDestroyOnLoad (this.gameObject);
            } else {
                Destroy (this.gameObject);
            }
        }

        void Start () {
            this.apiClient = new ApiClient (this.Hostname, PRODUCTION_GARRAREX_APP_ID);

            string accessToken = this.GetAccessToken ();
            // PlayerPrefs.GetString returns an empty string when the key is missing, so a length
            // above zero means a token was saved.
            if (accessToken.Length > 0) {
                this.apiClient.AccessToken = accessToken;
                this.CreateSession ();
            } else {
                this.CreateDevice ();
            }
        }

        void Update () {
            this.FlushCreateEvent ();
        }

        /// <summary>
        /// When pausing, the session is updated with the current scene; when resuming, a new
        /// session is requested and replaces the session token.
        /// </summary>
        void OnApplicationPause (bool pauseStatus) {
            Debug.Log (
                    pauseStatus ?
                    "applicationWillResignActive or onPause" :
                    "applicationDidBecomeActive or onResume");
            if (pauseStatus) {
                this.UpdateSession ();
            } else {
                this.CreateSession ();
            }
        }

        private string GetAccessToken () {
            return PlayerPrefs.GetString (GARRAREX_ACCESS_TOKEN);
        }

        private void SetAccessToken (
                string access_token) {

            PlayerPrefs.SetString (GARRAREX_ACCESS_TOKEN, access_token);
            PlayerPrefs.Save ();
        }

        private void CreateDevice () {
            // apiClient is null until Start has run.
            if (this.apiClient == null) {
                return;
            }

            ApiClient.CreateDeviceParameter
                createDeviceParameter =
                    new ApiClient.CreateDeviceParameter (
                            SystemInfo.deviceUniqueIdentifier,
                            SystemInfo.deviceModel,
                            SystemInfo.operatingSystem,
                            Network.player.ipAddress,
                            VRDevice.family,
                            VRDevice.model);

            // On success the token is stored both in memory and in PlayerPrefs, so later launches
            // skip registration, and then a session is opened. On failure only a warning is logged
            // and nothing is retried here.
            this.StartCoroutine (this.apiClient.CreateDevise (
                        createDeviceParameter, (www) => {
                if (string.IsNullOrEmpty (www.error)) {
                    ApiClient.CreateDeviceResponse createDeviceResponse = 
                        JsonUtility.FromJson <ApiClient.CreateDeviceResponse>(
                                www.text);

                    this.apiClient.AccessToken =
                        createDeviceResponse.access_token;

                    this.SetAccessToken (this.apiClient.AccessToken);

                    this.CreateSession();
                } else {
                    Debug.LogWarning (
                            "Error at POST /api/devises request: " + www.error);
                }
            }));
        }

        private void CreateSession () {
            if (this.apiClient == null ||
                    !this.apiClient.HasAccessToken ()) {
                return;
            }

            this.StartCoroutine (this.apiClient.CreateSession ((www) => {
                if (string.IsNullOrEmpty (www.error)) {
                    ApiClient.CreateSessionParameter createSessionParameter = 
                        JsonUtility.FromJson <ApiClient.CreateSessionParameter>(
                                www.text);

                    // Each successful call replaces the previous session token.
                    this.sessionToken =
                        createSessionParameter.session_token;

                    Debug.Log ("POST /api/sessions SUCCESS");
                } else {
                    Debug.LogWarning (
                            "Error at POST /api/sessions request: " + www.error);
                }
            }));
        }

        private void UpdateSession () {
            if (this.apiClient == null ||
                    !this.apiClient.HasAccessToken ()) {
                print("[Garrarex] ApiClient was not initialized correctly");
                return;
            }

            if (this.sessionToken == null) {
                print("[Garrarex] Session has not been started...");
                return;
            }

            // The scene that is active at the moment of pausing is the one reported.
            string scene = SceneManager.GetActiveScene ().name;

            ApiClient.UpdateSessionParameter updateSessionParameter =
                new ApiClient.UpdateSessionParameter (
                        this.sessionToken,
                        scene);

            this.StartCoroutine (
                    this.apiClient.UpdateSession (
                        updateSessionParameter,
                        (www) => {
                if (string.IsNullOrEmpty (www.error)) {
                    Debug.Log ("PUT /api/sessions SUCCESS");
                } else {
                    Debug.LogWarning (
                            "Error at PUT /api/sessions request: " + www.error);
                }
            }));
        }

        public void CreateEvent (
                string event_code,
                DateTime end_at,
                double duration) {

            if (this.apiClient == null) {
                return;
            }

            // Unix epoch in UTC; end_at is converted to UTC before the subtraction, so local and
            // UTC inputs give the same result.
            DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Start time equals end time minus the duration, both in seconds. For example, an end
            // 100 s after the epoch with a duration of 2.5 gives start_at 97.5 and a duration of
            // 2500 milliseconds.
            double start_at = 
                end_at.ToUniversalTime ().Subtract (time).TotalSeconds -
                duration;

            this.apiClient.CreateEvent (event_code, start_at, duration * 1000);
        }

        private void FlushCreateEvent () {
            if (this.apiClient == null ||
                    !this.apiClient.HasAccessToken ()) {
                return;
            }

            // Time is counted only while a token exists. When it passes 30 s it resets to zero and
            // a flush starts; if the buffer is empty, that coroutine ends without calling the
            // callback.
            this.flushCreateEventDuration += Time.deltaTime;
            if (this.flushCreateEventDuration > this.flushCreateEventThreshold) {
                this.flushCreateEventDuration = 0.0f;

                this.StartCoroutine (
                        this.apiClient.FlushCreateEvent ((www) => {
                    if (string.IsNullOrEmpty (www.error)) {
                        Debug.Log ("PUT /api/events SUCCESS");
                    } else {
                        Debug.LogWarning (
                                "Error at PUT /api/events request: "
                                + www.error);
                    }
                }));
            }
        }
    }
}
