// Stand-in for GoogleSheetsForUnity's Drive, the asset-store client of a spreadsheet web service:
// it posts forms through RemoteConfigManager and raises its callbacks with the JSON answers.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine.Networking;

namespace GoogleSheetsForUnity
{
    public static class Drive
    {
        public enum QueryType
        {
            getCellValue,
            getTable,
            getAllTables,
            createObject,
            createObjects
        }

        public class DataContainer
        {
            public string query;
            public string result;
            public string msg;
            public string payload;
            public string objType;
            public string column;
            public string row;

            public QueryType QueryType => (QueryType)Enum.Parse(typeof(QueryType), query);
        }

        public static Action<DataContainer> responseCallback;
        public static Action<string> errorResponseCallback;
        public static RemoteConfigManager driveConnectorRuntime;
        public static ConnectionData ConnectionData;

        public static void SetConnectionData(ConnectionData connectionData)
        {
            ConnectionData = connectionData;
        }

        // runtime chooses between the editor's and the runtime's connector in Unity; here every
        // request goes through driveConnectorRuntime.
        public static void GetCellValue(string sheet, string column, string row, bool runtime)
        {
            Send(new Dictionary<string, string> { { "action", "getCellValue" }, { "sheet", sheet }, { "column", column }, { "row", row } });
        }

        public static void GetTable(string sheet, bool runtime)
        {
            Send(new Dictionary<string, string> { { "action", "getTable" }, { "sheet", sheet } });
        }

        public static void GetAllTables(bool runtime)
        {
            Send(new Dictionary<string, string> { { "action", "getAllTables" } });
        }

        public static void CreateObject(string json, string sheet, bool runtime)
        {
            Send(new Dictionary<string, string> { { "action", "createObject" }, { "sheet", sheet }, { "jsonData", json } });
        }

        public static void CreateObjects(string json, string sheet, bool runtime)
        {
            Send(new Dictionary<string, string> { { "action", "createObjects" }, { "sheet", sheet }, { "jsonData", json } });
        }

        private static void Send(Dictionary<string, string> form)
        {
            form["ssid"] = ConnectionData.spreadsheetId;
            form["pass"] = ConnectionData.servicePassword;
            driveConnectorRuntime.ExecuteRequest(UnityWebRequest.Post(ConnectionData.webServiceUrl, form), form);
        }

        public static void ProcessResponse(string text, float seconds)
        {
            var data = JsonConvert.DeserializeObject<DataContainer>(text);
            if (data.result == "ERROR")
            {
                errorResponseCallback?.Invoke(data.msg);
            }
            else
            {
                responseCallback?.Invoke(data);
            }
        }

        public static void HandleError(string message, float seconds)
        {
            errorResponseCallback?.Invoke(message);
        }
    }
}
