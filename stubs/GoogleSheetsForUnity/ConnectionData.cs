// Stand-in for GoogleSheetsForUnity's ConnectionData (where the spreadsheet web service is and how
// to log in to it; here the web service is stubs/SheetsService on 127.0.0.1).
using UnityEngine;

namespace GoogleSheetsForUnity
{
    public class ConnectionData : ScriptableObject
    {
        public string webServiceUrl;
        public string spreadsheetId;
        public string servicePassword;
        // Seconds a request may stay unanswered.
        public float timeOutLimit = 30f;
    }
}
