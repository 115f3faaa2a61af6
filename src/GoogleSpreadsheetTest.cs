/*
 * Exercises the spreadsheet loader two ways: with an instance assigned in the Inspector, and with
 * one built by name in code whose settings are filled in and whose caching is turned off. Each
 * request's array is logged as pretty-printed JSON.
 */
using NiceJson;
using UnityEngine;

public class GoogleSpreadsheetTest : MonoBehaviour
{

    public AlleTro.GoogleSpreadsheet gss1;


    void Start()
    {
        Debug.Log("Requesting data...");

        gss1.GetData((jsonArray) => 
        {
            Debug.Log("gss1:\n" + jsonArray.ToJsonPrettyPrintString());
        });
            

        // Logged before any result, since GetData only starts a coroutine.
        Debug.Log("Data requested...");

        var gss2 = AlleTro.GoogleSpreadsheet.GetInstance("GoogleSpreadsheetsTest2");
        gss2.webServiceUrl = "https://script.google.com/macros/s/YOUR_SCRIPT_ID/exec";
        gss2.spreadsheetId = "YOUR_SPREADSHEET_ID";
        gss2.worksheetName = "Leaf1";
        gss2.password = "YOUR_PASSWORD";

        // With caching off, neither request writes the temp file, and no error callback is given,
        // so a failed request only logs.
        gss2.cache = false;
        gss2.GetData((jsonArray) => 
        {
            Debug.Log("gss2-nocache:\n" + jsonArray.ToJsonPrettyPrintString());
        });

        // Starts a second coroutine running alongside the first; both log under the same label.
        gss2.GetData((jsonArray) =>
        {
            Debug.Log("gss2-nocache:\n" + jsonArray.ToJsonPrettyPrintString());
        });
    }
}
