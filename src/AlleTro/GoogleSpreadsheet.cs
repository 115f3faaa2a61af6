/*
 * Loads a JSON array from a Google Apps Script web service and falls back to locally stored data
 * when the request fails. GetData tries the online coroutine first. On failure it uses the temp
 * cache file if cache is on, and otherwise the bundled Resources asset. Each successful download
 * is written to the temp cache when cache is on. Both local lookups are keyed by the GameObject's
 * name, so instances with different names keep separate data. The component survives scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using NiceJson;
using UnityEngine;

namespace AlleTro
{
    public class GoogleSpreadsheet : MonoBehaviour
    {
        /// <summary>
        /// Receives the downloaded or locally loaded array; invoked later from the coroutine, not
        /// during the GetData call.
        /// </summary>
        public delegate void CallBack(JsonArray data);
        public delegate void ErrorCallBack();

        public static string RESOURCES_FOLDER = "GoogleSpreadsheet/Resources";
        public static string RESOURCES_FILE_EXTENSION = ".bytes";
        public static string CACHE_FILE_EXTENSION = ".dat";


        public string webServiceUrl = string.Empty;
        public string spreadsheetId = string.Empty;
        public string worksheetName = string.Empty;
        public string password = string.Empty;

        /// <summary>
        /// When false, downloads are not written to the temp file and a failed request goes
        /// straight to the error callback with no local fallback.
        /// </summary>
        public bool cache = true;


        /// <summary>
        /// Reuses a scene object with this name if one exists, creating it otherwise, and adds the
        /// component only when missing, so repeated calls with the same name return the same
        /// component.
        /// </summary>
        public static GoogleSpreadsheet GetInstance(string instanceName)
        {
            var gso = GameObject.Find(instanceName);
            if (gso == null)
            {
                gso = new GameObject(instanceName);
            }

            GoogleSpreadsheet googleSpreadsheet = gso.GetComponent<GoogleSpreadsheet>();
            if (googleSpreadsheet == null)
            {
                googleSpreadsheet = gso.AddComponent<GoogleSpreadsheet>();
            }
            return googleSpreadsheet;
        }

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Returns at once; callBack or errorCallBack fires later. The fallback lambda runs only
        /// when the online request reports an error.
        /// </summary>
        public void GetData(CallBack callBack = null, ErrorCallBack errorCallBack = null)
        {
            GetOnlineData(callBack, () =>
            {
                if (cache)
                {
                    var data = GetOfflineData();
                    if (data != null)
                    {
                        // Return offline data
                        if (callBack != null)
                            callBack(data);
                    }
                    else
                    {
                        // Return error.
                        Debug.LogError("There has been an error loading cache and resources data");
                        if (errorCallBack != null)
                            errorCallBack();
                    }

                }
                else if (errorCallBack != null)
                {
                    errorCallBack();
                }
            });
        }

        /// <summary>
        /// The temp cache has priority over the Resources asset; null means neither gave a usable
        /// array.
        /// </summary>
        public JsonArray GetOfflineData()
        {
            JsonArray data = GetTempData();
            if (data == null)
                data = GetResourcesData();
            return data;
        }

        // Get from Google.
        public void GetOnlineData(CallBack callBack = null, ErrorCallBack errorCallBack = null)
        {
            StartCoroutine(GetOnlineDataCoroutine(callBack, errorCallBack));
        }

        public JsonArray GetTempData()
        {
            JsonArray result = null;
            // The file name is the GameObject name plus ".dat", e.g. an object named "Items" uses
            // "Items.dat" in the temporary cache folder.
            string temp_file_path = Path.Combine(Application.temporaryCachePath, name + CACHE_FILE_EXTENSION);
            if (File.Exists(temp_file_path))
            {
                using (var fileStream = new FileStream(temp_file_path, FileMode.Open))
                {
                    //try-catch here to make sure the file exists and has proper data
                    try
                    {
                        var reader = new StreamReader(fileStream);
                        // The file holds JSON text, as written by SaveTempData; a parse result
                        // that is not an array becomes null through the as cast.
                        result = JsonNode.ParseJsonString(reader.ReadToEnd()) as JsonArray;
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Failed to deserialize. Reason: " + e.Message);
                    }
                    finally
                    {
                        fileStream.Close();
                    }

                }
            }
            return result;
        }

        public JsonArray GetResourcesData()
        {
            JsonArray result = null;
            // Loads a TextAsset named after the GameObject, whose bytes are expected to be a
            // BinaryFormatter-serialized JsonArray rather than JSON text.
            var textAsset = Resources.Load(name) as TextAsset;
            if (textAsset != null)
            {
                var memStream = new MemoryStream(textAsset.bytes);
                //try-catch here to make sure the file exists and has proper data
                try
                {
                    var binaryFormatter = new BinaryFormatter();
                    result = (JsonArray)binaryFormatter.Deserialize(memStream);
                }
                catch (SerializationException e)
                {
                    Debug.LogError("Failed to deserialize. Reason: " + e.Message);
                }
                finally
                {
                    memStream.Close();
                }
            }
            return result;
        }

        // Support functions
        private IEnumerator GetOnlineDataCoroutine(CallBack callBack, ErrorCallBack errorCallBack)
        {
            // The sheet name and password are escaped, so "My Sheet" becomes "My%20Sheet".
            // spreadsheetId is sent unchanged.
            string connectionString = webServiceUrl + "?ssid=" + spreadsheetId + "&sheet=" + Uri.EscapeDataString(worksheetName) + "&pass=" + Uri.EscapeDataString(password) + "&action=GetData";
            WWW www = new WWW(connectionString);

            // Yields once per frame until the request completes, so the rest runs on a later
            // frame.
            while (!www.isDone)
            {

                yield return null;
            }

            if (!www.isDone || !string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Connection error " + www.error);
                if (errorCallBack != null)
                {
                    errorCallBack();
                }
            }
            else
            {
                if (www.text.Length > 0)
                {
                    JsonNode arrayNode = JsonNode.ParseJsonString(www.text);
                    // Requires the parsed node's exact type to be JsonArray, so a JSON object or a
                    // null parse result goes to the error path.
                    if (arrayNode != null && typeof(JsonArray) == arrayNode.GetType())
                    {
                        JsonArray jsonData = (JsonArray)arrayNode;
                        // Caching happens before the callback, so the temp file is updated even if
                        // the callback throws.
                        SaveData(jsonData);
                        if (callBack != null)
                        {
                            callBack(jsonData);
                        }
                    }
                    else
                    {
                        Debug.LogError("The json format is not a Json Array : " + www.text);
                        if (errorCallBack != null)
                        {
                            errorCallBack();
                        }
                    }
                }
                else
                {
                    Debug.LogError("The response is empty");
                    if (errorCallBack != null)
                    {
                        errorCallBack();
                    }
                }
            }
            www.Dispose();
        }

        private void SaveData(JsonArray data)
        {
            if (cache)
            {
                SaveTempData(data);
            }
        }

        private void SaveTempData(JsonArray data)
        {
            // FileMode.Create replaces any earlier cache file, so only the latest download is
            // kept.
            var file = new FileStream(Path.Combine(Application.temporaryCachePath, name + CACHE_FILE_EXTENSION), FileMode.Create);

            try
            {
                var writer = new StreamWriter(file);
                writer.Write(data.ToJsonString());
                writer.Flush();
            }
            catch (IOException e)
            {
                Debug.LogError("Failed to serialize. Reason: " + e.Message);
            }
            finally
            {
                file.Close();
            }
        }
    }
}
