using UnityEngine;

/// <summary>
/// Базовый класс для всех скриптов фильтра со странами или объектами
/// </summary>
[DisallowMultipleComponent]
public abstract class BaseFilterScript : BaseUserScript
{
    /// <summary>
    /// Тестирует объект на условие, если условие выполнилось
    /// возвращает истину и объекта будет отрисован с свечением вокруг,
    /// которое будет нажиматься и в вызывающий скрипт будет вызван метод
    /// <see cref="BaseActionScript.ProcessScript"/>
    /// </summary>
    /// <param name="ObjectId"></param>
    /// <returns></returns>
    public abstract bool ProcessFilter(int ObjectId);
}
