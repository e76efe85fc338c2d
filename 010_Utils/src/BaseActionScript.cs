using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Базовый класс для всех скриптов действия со странами или объектами
/// </summary>
[DisallowMultipleComponent]
public abstract class BaseActionScript : BaseUserScript
{
    /// <summary>
    /// Метод выполняется для объекта ObjectId, иммет смысл только для скрипта объекта карты
    /// </summary>
    /// <param name="ObjectId"></param>
    public abstract void ProcessScript(int ObjectId);

    /// <summary>
    /// Runs once when the card itself is played. Scripts that act on chosen objects leave it empty
    /// and work in ProcessScript.
    /// </summary>
    public abstract void ProcessCardScript();

    /// <summary>
    /// Keys are placeholders such as "%time%"; scripts with nothing to show return null, not an
    /// empty dictionary.
    /// </summary>
    public abstract Dictionary<string, object> GetTokens();
}
