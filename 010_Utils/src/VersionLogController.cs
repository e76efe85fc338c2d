/*
 * Logs build metadata once at startup: Awake joins the four inspector-set strings into a framed
 * block and writes it with Debug.Log.
 */
using System;
using System.Text;
using UnityEngine;

public class VersionLogController : MonoBehaviour
{
    [SerializeField]
    private string projectName;
    [SerializeField]
    private string version;
    [SerializeField]
    private string buildDate;
    [SerializeField]
    private string buildType;

    /// <summary>
    /// These setters only change the fields; the log is built in Awake, so values set after that
    /// are not logged.
    /// </summary>
    public string ProjectName { get { return projectName; } set { projectName = value; } }
    public string Version { get { return version; } set { version = value; } }
    public string BuildDate { get { return buildDate; } set { buildDate = value; } }
    public string BuildType { get { return buildType; } set { buildType = value; } }

    private void Awake()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("<-----------------------BUILD INFO------------------------->\n");
        // A null field concatenates as an empty string, so an unset value prints blank after its
        // label.
        stringBuilder.Append("Project : " + projectName + "\n");
        stringBuilder.Append("Build Version : " + version + "\n");
        stringBuilder.Append("Build Date : " + buildDate + "\n");
        stringBuilder.Append("Build Type : " + buildType + "\n");
        stringBuilder.Append("<---------------------------------------------------------->\n");
        Debug.Log(stringBuilder.ToString());
    }
}
