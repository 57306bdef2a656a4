using System;
using Medicine;
using UnityEngine;

namespace BigOS.GoogleFairy
{
    /// <summary>
    /// Holds the connection to the spreadsheet web app: the spreadsheet that calls naming none use,
    /// and the web app's address, both set in the inspector.
    /// </summary>
    [Register.Single]
    public class GoogleFairyCore : MonoBehaviour
    {
        public DriveConnection driveConnectionLocalization;
    }

    [Serializable]
    public class DriveConnection
    {
        public ConnectionData connectionData;
    }

    [Serializable]
    public class ConnectionData
    {
        public string spreadsheetId;
        public string webAppUrl;
    }
}
