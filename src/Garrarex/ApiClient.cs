/*
 * Sends JSON requests over HTTPS with Unity's WWW, each wrapped as a coroutine that waits for the
 * request to finish and then passes the WWW to a callback from the caller. Nested serializable
 * classes give the request bodies, which JsonUtility turns into JSON with the field names as keys.
 * Device registration sends only the content type and app id headers. Session and event calls also
 * add a bearer Authorization header built from AccessToken, so AccessToken must be set before
 * them. Events are collected in memory by CreateEvent and sent together by FlushCreateEvent, which
 * removes them only after a request succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Linq;

namespace Garrarex {
    public class ApiClient {
        private string hostname;
        /// <summary>
        /// Null means no token; HasAccessToken checks only for null, so an empty string counts as
        /// having a token.
        /// </summary>
        public string AccessToken;
        /// <summary>
        /// Pending events in the order they were added; CreateEvent appends to the end and
        /// FlushCreateEvent removes from the front.
        /// </summary>
        private List<CreateEventParameter.Event> createEventParameters;
        private string appId;


        public ApiClient (string hostname, string appId) {
            this.hostname = hostname;
            this.createEventParameters = new List<CreateEventParameter.Event> ();
            this.appId = appId;
        }

        public bool HasAccessToken () {
            return this.AccessToken != null;
        }

        /// <summary>
        /// Serialized as {"device":{...}}, with one key for each public field of Devise.
        /// </summary>
        [Serializable]
        public class CreateDeviceParameter {
            [Serializable]
            public class Devise {
                public string device_identifier;
                public string name;
                public string os;
                public string ip_address;
                public string vr_family;
                public string vr_model;
            }

            public Devise device;

            public CreateDeviceParameter (
                    string device_identifier,
                    string name,
                    string os,
                    string ip_address,
                    string vr_family,
                    string vr_model) {
                this.device = new Devise ();
                this.device.device_identifier = device_identifier;
                this.device.name = name;
                this.device.os = os;
                this.device.ip_address = ip_address;
                this.device.vr_family = vr_family;
                this.device.vr_model = vr_model;
            }
        }

        /// <summary>
        /// Filled by JsonUtility.FromJson from the device response; only access_token is read.
        /// </summary>
        public class CreateDeviceResponse {
            public string access_token;
        }

        /// <summary>
        /// Uses Header() without Authorization, because this call is how a token is obtained.
        /// Passing post data makes WWW send a POST. The using block disposes the WWW after the
        /// callback returns, so the callback must read text and error before it returns.
        /// </summary>
        public IEnumerator CreateDevise (
                CreateDeviceParameter createDeviceParameter,
                Action<WWW> callback) {

            string json = JsonUtility.ToJson (createDeviceParameter);
            byte[] postData = Encoding.UTF8.GetBytes (json);

            using (WWW www = new WWW (
                    this.URL ("/api/devices"), postData, Header ())) {
                yield return www;
                callback (www);
            }
        }


        [Serializable]
        public class CreateSessionParameter {
            public string session_token;
        }

        public IEnumerator CreateSession (Action<WWW> callback) {
            // An empty JSON object; the body is needed for the request to go out as a POST.
            byte[] postData = Encoding.UTF8.GetBytes ("{}");

            using (WWW www = new WWW (
                    this.URL ("/api/sessions"), postData,
                    this.AuthorizationHeader ())) {
                yield return www;
                callback (www);
            }
        }


        /// <summary>
        /// Serialized as {"session":{"session_token":...,"scene":...}}.
        /// </summary>
        [Serializable]
        public class UpdateSessionParameter {
            [Serializable]
            public class Session {
                public string session_token;
                public string scene;
            }

            public Session session;

            public UpdateSessionParameter (
                    string session_token,
                    string scene) {

                this.session = new Session ();
                this.session.session_token = session_token;
                this.session.scene = scene;
            }
        }

        public IEnumerator UpdateSession (
                UpdateSessionParameter updateSessionParameter,
                Action<WWW> callback) {

            string json = JsonUtility.ToJson (updateSessionParameter);
            byte[] postData = Encoding.UTF8.GetBytes (json);

            // AuthorizationHeader builds a new dictionary on each call, so adding the override
            // here does not change headers for other requests.
            Dictionary<string, string> headers = 
                    this.AuthorizationHeader ();
            // The request stays a POST; this header asks the server to treat it as PUT.
            headers.Add ("X-HTTP-Method-Override", "PUT");

            using (WWW www = new WWW (this.URL ("/api/sessions"), postData, headers)) {
                yield return www;
                callback (www);
            }
        }


        [Serializable]
        public class CreateEventParameter {
            [Serializable]
            public class Event {
                public string code;
                /// <summary>
                /// Units come from the caller: GarrarexClient passes Unix seconds here and
                /// milliseconds for the duration.
                /// </summary>
                public double  start_at;
                public double duration_millisecond;

                public Event(
                    string code,
                    double start_at,
                    double duration_millisecond) {

                    this.code = code;
                    this.start_at = start_at;
                    this.duration_millisecond = duration_millisecond;
                }
            }

            public Event[] view_events;

            public CreateEventParameter (Event[] view_events) {
                this.view_events = view_events;
            }
        }

        /// <summary>
        /// Only adds to the buffer and makes no request; FlushCreateEvent sends it later.
        /// </summary>
        public void CreateEvent (
                string event_code,
                double start_at,
                double duration) {

            this.createEventParameters.Add (new CreateEventParameter.Event (
                    event_code,
                    start_at,
                    duration
                    ));
        }

        public IEnumerator FlushCreateEvent (Action<WWW> callback) {
            // With nothing buffered the coroutine ends at once and the callback is never called.
            if (this.createEventParameters.Count <= 0) {
                yield break;
            }

            // ToArray takes a snapshot, so events added while the request is in flight are not
            // sent with it.
            CreateEventParameter createEventParameter =
                new CreateEventParameter (
                        this.createEventParameters.ToArray ());
            string json = JsonUtility.ToJson (createEventParameter);

            byte[] postData = Encoding.UTF8.GetBytes (json);

            using (WWW www = new WWW (
                        this.URL ("/api/view_events"),
                        postData,
                        this.AuthorizationHeader ())) {
                yield return www;
                if (string.IsNullOrEmpty (www.error)) {
                    // The sent events are still at the front, so removing that count keeps newer
                    // ones. For example, if 3 are sent and 2 arrive during the wait, 2 remain
                    // after success. On error nothing is removed, so the same events go out again
                    // on the next flush.
                    this.createEventParameters.RemoveRange (
                            0, createEventParameter.view_events.Length);
                }
                callback (www);
            }
        }


        private string URL(
                string resource) {

            // The hostname must have no scheme or trailing slash, because the resource path begins
            // with "/".
            return string.Format ("https://{0}{1}", this.hostname, resource);
        }

        Dictionary<string, string> Header(
                Dictionary<string, string> addHeader = null) {

            // Every request carries these two headers.
            Dictionary<string, string> standardHeader = 
                new Dictionary<string, string> ();
            standardHeader.Add ("Content-Type", "application/json");
            standardHeader.Add ("APP_ID", this.appId);

            if (addHeader != null) {
                // ToDictionary throws on a duplicate key, so addHeader must not contain
                // Content-Type or APP_ID.
                standardHeader =
                    standardHeader.Concat (addHeader)
                    .ToDictionary(e => e.Key, e => e.Value);
            }
            
            return standardHeader;
        }

        Dictionary<string, string> AuthorizationHeader () {
            Dictionary<string, string> headers =
                new Dictionary<string, string> ();

            // A null AccessToken formats as "Bearer " with nothing after it; the callers in
            // GarrarexClient check HasAccessToken first.
            headers.Add(
                    "Authorization",
                    string.Format (
                        "Bearer {0}",
                        this.AccessToken));

            return Header (headers);
        }
    }
}
