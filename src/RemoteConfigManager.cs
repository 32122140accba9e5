/*
 * Sends spreadsheet queries through the GoogleSheetsForUnity Drive API and routes each reply back
 * to the callback that asked for it. Every Get or Create request is stamped with its query type,
 * added to the static calls list and then sent; when Drive raises its response event,
 * HandleDriveResponse gives the payload to the first pending entry whose type and sheet (and, for
 * single cells, column and row) match, and removes it. The component is also handed to Drive as
 * its runtime connector, running a UnityWebRequest as a coroutine with a frame-counted timeout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using GoogleSheetsForUnity;
using Sirenix.OdinInspector;
using UnityEngine.Events;
using UnityEngine.Networking;
using Debug = System.Diagnostics.Debug;

/// <summary>
/// One pending request: the query parameters, the callback that receives the reply payload, and
/// optional connection settings applied before sending; sheet is compared with the reply's objType
/// when matching.
/// </summary>
[Serializable]
public class RemoteConfigResponse
{
    public Drive.QueryType callType;
    public string          sheet;
    public string          column;
    public string          row;
    public string          json;
    /// <summary>
    /// Required: requests without it are dropped before sending. Receives an empty string when a
    /// connection error flushes the queue.
    /// </summary>
    public Action<string>  callback;
    public ConnectionData connectionData;
}

public class RemoteConfigManager : MonoBehaviour
{
    public static RemoteConfigManager instance;


    
    
    public ConnectionData           connectionData;
    /// <summary>
    /// Shared by all request kinds; entries stay until a matching reply or a connection error
    /// removes them, and OnEnable empties it.
    /// </summary>
    public static  List<RemoteConfigResponse> calls = new List<RemoteConfigResponse>();

    void Awake()
    {
        instance = this;
        Drive.driveConnectorRuntime = this;
    }

    public void ExecuteRequest(UnityWebRequest www, Dictionary<string, string> postData)
    {
        StartCoroutine(CoExecuteRequest(www, postData));
    }

    private IEnumerator CoExecuteRequest(UnityWebRequest www, Dictionary<string, string> postData)
    {
        // Falls back to Drive's settings when none were assigned, since the timeout loop below
        // reads connectionData.
        if (connectionData == null)
        {
            connectionData = Drive.ConnectionData;
        }

        www.SendWebRequest();
        
        // Time 
        float elapsedTime = 0f;
        // Polls once per frame, summing Time.deltaTime; with timeOutLimit 10 at 60 fps about 600
        // frames pass before the timeout error is reported and the coroutine stops.
        while (!www.isDone)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= connectionData.timeOutLimit)
            {
                Drive.HandleError("Operation timed out, connection aborted. Check your internet connection and try again.", elapsedTime);
                yield break;
            }
            yield return null;
        }
        
        // Only network-level failures stop here; any other completed response, including an HTTP
        // error body, is passed to Drive.ProcessResponse as text.
        if (www.isNetworkError)
        {
            Drive.HandleError($"Connection error after {elapsedTime} seconds: {www.error}", elapsedTime);
            yield break;
        }
        
        Drive.ProcessResponse(www.downloadHandler.text, elapsedTime);
    }
    
    void OnEnable()
    {
        // Drops any requests still pending from before, then subscribes the static handlers to
        // Drive's events.
        calls.Clear();
        Drive.responseCallback      += HandleDriveResponse;
        Drive.errorResponseCallback += HandleDriveErrorResponse;
    }
    
    void OnDisable()
    {
        Drive.responseCallback      -= HandleDriveResponse;
        Drive.errorResponseCallback -= HandleDriveErrorResponse;
    }

    /// <summary>
    /// Does nothing while playing, where OnEnable manages the subscriptions; otherwise removing
    /// then re-adding keeps exactly one subscription per handler, since removing an absent delegate
    /// does nothing.
    /// </summary>
    public static void TestResponseCallback()
    {
        if (Application.isPlaying)
        {
            return;
        }
        if (Drive.responseCallback == null)
        {
            Drive.responseCallback      += HandleDriveResponse;
            Drive.errorResponseCallback += HandleDriveErrorResponse;
        }
        else
        {
            Drive.responseCallback      -= HandleDriveResponse;
            Drive.errorResponseCallback -= HandleDriveErrorResponse;
            Drive.responseCallback      += HandleDriveResponse;
            Drive.errorResponseCallback += HandleDriveErrorResponse;
        }
    }

    /// <summary>
    /// Shared by all requests and reset by each send, so the logged duration measures from the
    /// latest request, not from the one being answered.
    /// </summary>
    private static DateTime startTime;
    
    /// <summary>
    /// Requests lacking a callback, sheet, column or row are ignored without queueing, so their
    /// callback is never called.
    /// </summary>
    public static void GetValue(RemoteConfigResponse value)
    {
        if (value.callback == null)
            return;
        if (String.IsNullOrEmpty(value.sheet))
            return;
        if (String.IsNullOrEmpty(value.column))
            return;
        if (String.IsNullOrEmpty(value.row))
            return;
        
        TestResponseCallback();
        
        startTime = DateTime.Now;
        
        value.callType = Drive.QueryType.getCellValue;
        calls.Add(value);
        
        // Switches Drive's connection for this request and, as nothing here restores it, for the
        // ones that follow.
        if (value.connectionData != null)
        {
            Drive.SetConnectionData(value.connectionData);
        }
        Drive.GetCellValue(value.sheet, value.column, value.row, Application.isPlaying);
    }

    public static void GetTable(RemoteConfigResponse value)
    {
        if(value.callback == null)
            return;
        if(String.IsNullOrEmpty(value.sheet))
            return;
        
        TestResponseCallback();
        
        startTime = DateTime.Now;
        value.callType = Drive.QueryType.getTable;
        calls.Add(value);
        
        if (value.connectionData != null)
        {
            Drive.SetConnectionData(value.connectionData);
        }
        Drive.GetTable(value.sheet, Application.isPlaying);
    }

    public static void GetAllTable(RemoteConfigResponse value)
    {
        if(value.callback == null)
            return;
        
        TestResponseCallback();
        
        startTime = DateTime.Now;
        value.callType = Drive.QueryType.getAllTables;
        calls.Add(value);
        
        if (value.connectionData != null)
        {
            Drive.SetConnectionData(value.connectionData);
        }
        Drive.GetAllTables(Application.isPlaying);
    }
    
    public static void Create(RemoteConfigResponse value)
    {
        if(value.callback == null)
            return;
        if(String.IsNullOrEmpty(value.sheet))
            return;
        
        TestResponseCallback();
        
        startTime = DateTime.Now;
        value.callType = Drive.QueryType.createObject;
        calls.Add(value);
        
        if (value.connectionData != null)
        {
            Drive.SetConnectionData(value.connectionData);
        }
        Drive.CreateObject(value.json, value.sheet, Application.isPlaying);
    }
    
    /// <summary>
    /// Same as Create but sends json through Drive.CreateObjects and is matched under the
    /// createObjects type.
    /// </summary>
    public static void Creates(RemoteConfigResponse value)
    {
        if(value.callback == null)
            return;
        if(String.IsNullOrEmpty(value.sheet))
            return;
        
        TestResponseCallback();
        
        startTime = DateTime.Now;
        value.callType = Drive.QueryType.createObjects;
        calls.Add(value);
        
        if (value.connectionData != null)
        {
            Drive.SetConnectionData(value.connectionData);
        }
        Drive.CreateObjects(value.json, value.sheet, Application.isPlaying);
    }
    
    /// <summary>
    /// Only messages starting with "Connection error" flush the queue, and the network-failure text
    /// built in CoExecuteRequest begins that way; every pending callback then gets an empty string.
    /// Other errors leave requests pending.
    /// </summary>
    public static void HandleDriveErrorResponse(String message)
    {
        if (message.StartsWith("Connection error"))
        {
            for (var i = 0; i < calls.Count; i++)
            {
                calls[i].callback.Invoke("");
            }
            calls.Clear();
        }
    }
    
    public static void HandleDriveResponse(Drive.DataContainer dataContainer)
    {
        UnityEngine.Debug.Log(dataContainer.msg + "\n" + (DateTime.Now - startTime));
        if (dataContainer.QueryType == Drive.QueryType.getCellValue)
        {
            for (var i = 0; i < calls.Count; i++)
            {
                // Two pending reads of the same cell are answered in order of sending: the first
                // match takes the payload and the loop stops.
                if (calls[i].callType == dataContainer.QueryType
                && calls[i].sheet     == dataContainer.objType
                && calls[i].column    == dataContainer.column
                && calls[i].row       == dataContainer.row)
                {
                    calls[i].callback.Invoke(dataContainer.payload);
                    // Breaking right after RemoveAt means the shifted indices are never walked.
                    calls.RemoveAt(i);
                    break;
                }
            }
        }
        else if (dataContainer.QueryType == Drive.QueryType.getTable
              || dataContainer.QueryType == Drive.QueryType.createObject
              || dataContainer.QueryType == Drive.QueryType.createObjects)
        {
            for (var i = 0; i < calls.Count; i++)
            {
                if (calls[i].callType == dataContainer.QueryType
                    && calls[i].sheet == dataContainer.objType)
                {
                    calls[i].callback.Invoke(dataContainer.payload);
                    calls.RemoveAt(i);
                    break;
                }
            }
        }
        else if (dataContainer.QueryType == Drive.QueryType.getAllTables)
        {
            // Matched by query type alone, so the oldest pending all-tables request takes this
            // reply.
            for (var i = 0; i < calls.Count; i++)
            {
                if (calls[i].callType == dataContainer.QueryType)
                {
                    calls[i].callback.Invoke(dataContainer.payload);
                    calls.RemoveAt(i);
                    break;
                }
            }
        }
    }

}
