using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Менеджер обучения. Управляет выполнением всех обучающих задач на сцене. Существует только 1 экземпляр класса
/// на текущей сцене. Хранит ссылку на текущий Menu-контроллер. Объект должен быть создан до создания виджетов
/// и иметь прямых потомков, управляющим обучением. Должен быть гарантированно назначен Execution Order <0 для
/// того, чтобы работать раньше, чем другие объекты, управляющие обучающими задачами.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    //Пары parentObjectPrefabName/transform.rootName для инициализации подгружаемых префабов с обучающими сообщениями в синглтоне
    private static readonly string tipPrefabName = "TutorialCanvas";
    /// <summary>
    /// The loaded prefab is renamed to this so the instance carries no "(Clone)" suffix.
    /// </summary>
    private static readonly string tipObjectName = "TutorialCanvas";

    //Объект обучения. Существует только 1 экземпляр
    private static WeakReference selfRef = null;

    //Подсказка-объект
    private UITutorialTip tip;

    //Время создания объекта обучения(сцены, на которой он находится)
    private float timeOfSceneStart;

    //Все задачи обучения сцены. Почти везде, кроме самого начала, задачи расположены последовательно, и когда обучающий
    //говорит, что надо выполнить i-ую задачу, нам нужно ее брать из списка задач для выполнения. Используется только
    //метод Update, чтобы не повториться
    private TutorialEntry[] myEntries;

    //Для быстрого и бессмысленного поиска задач по id, сначала эти данные нужно внести в словарь,
    //чтобы потом давать из него фразы
    private Dictionary<string, TutorialEntry> entriesById = new Dictionary<string, TutorialEntry>();

    //Пары entryId-Время старта выполнения задачи(времени конца нет, пока она i_tutorial_started_but_not_finished
    private Dictionary<string, float> entriesStartTimes = new Dictionary<string, float>();

    //Пары entryId-Время окончания выполнения задачи
    private Dictionary<string, float> entriesStopTimes = new Dictionary<string, float>();

    //Связанные с подсказкой объекты, которые можно через нее двигать.
    private List<ObvoNexGameObject> simpleGameObjectsCollection = new List<ObvoNexGameObject>();

    //Связанные с подсказкой UI-элементы для перетаскивания
    private List<UITutorialLink> uiCollection = new List<UITutorialLink>();

    //Получить экземпляр текущего обучения с ограниченным доступом
    public static TutorialManager Instance
    {
        // Only a weak reference is held, so a destroyed scene's manager can be collected and this
        // then yields null.
        get
        {
            if (selfRef != null && selfRef.IsAlive) 
                return selfRef.Target as TutorialManager; 
            else 
                return null;
        }
    }


    private void Awake()
    {
        // A later Awake replaces the reference, so the most recently awakened manager is the one
        // returned by Instance.
        selfRef = new WeakReference(this);

        // Entry times are stored relative to this moment, so an entry activated 2.5 s after Awake
        // records 2.5.
        timeOfSceneStart = Time.time;
        // The children are captured once here; entries added later are missed by Update but still
        // reach the dictionary on the next InitEntries.
        myEntries = gameObject.GetComponentsInChildren<TutorialEntry>();
        // The tip must exist before anything calls ShowTip or the other tip methods, which use it
        // without a null check.
        InitTip();
        InitEntries();
    }

    /// <summary>
    /// The reference is cleared only when it is dead or still points to this object, so a newer
    /// manager registered meanwhile is kept.
    /// </summary>
    private void OnDestroy()
    {
        //Удаление ссылки, если текущий объект еще существует и он меня уже не указывает
        if (!(selfRef == null)) if (!selfRef.IsAlive || (selfRef.IsAlive && selfRef.Target == (object)this))
            selfRef = null;
    }

    private void Update()
    {
        //Для инициализации задач при необходимости 
        foreach (TutorialEntry entry in myEntries)
        {
            entry.MyUpdate();
        }
    }


    //Проверка на то, что в редакторе изменились параметры задач, и их надо переинициализировать (обновить,
    //чтобы не вызывали onTutorial. Для целей дебага. На девайсе это не нужно. Для этого просто
    //переключить на Game кратковременно
    private void FixedUpdate()
    {
        // In the editor the dictionary is rebuilt every physics step so entries changed in the
        // inspector are picked up; on a device this never runs.
        if (Application.isEditor)
        {
            InitEntries();
        }
    }

    //Инициализация подгружаемого префаба-сообщения, который будет уничтожен при переключении на другой контроллер
    private void InitTip()
    {
        var prefab = Instantiate(Resources.Load(tipPrefabName)) as GameObject;
        prefab.name = tipObjectName;
        prefab.transform.SetParent(gameObject.transform);
        prefab.transform.localPosition = Vector3.zero;
        prefab.transform.localRotation = Quaternion.identity;

        tip = prefab.GetComponentInChildren<UITutorialTip>();
        ShowTip(false);
    }

    //По дочерним объектам заполняют словарь entriesById. Дочерние их могут изменяться, так как всегда идет
    //заполнение словаря только внутри скриптов задач по поиску данных
    private void InitEntries()
    {
        // Rebuilt from scratch each call so removed or renamed children do not linger.
        entriesById.Clear();
        TutorialEntry[] entries = gameObject.GetComponentsInChildren<TutorialEntry>();
        foreach (TutorialEntry entry in entries)
        {
            // Add throws on a duplicate EntryId, so ids among the children must be unique.
            entriesById.Add(entry.EntryId, entry);
        }
    }

    #region Методы взаимодействия с родителями

    //Найти задачу с нужным id
    public TutorialEntry GetEntryById(string id)
    {
        TutorialEntry result = null;
        // An unknown id yields null rather than an exception.
        entriesById.TryGetValue(id, out result);
        return result;
    }

    //Активировать задачу - те которые не закончены, поэтому отметка о начале выполнения
    public void ActivateEntry(string entryId)
    {
        float curTime = GetTimeFromSceneStart();
        // Reactivating an entry overwrites its earlier start time, so only the latest activation
        // is kept.
        if (entriesStartTimes.ContainsKey(entryId))
        {
            entriesStartTimes[entryId] = curTime;
        }
        else
        {
            entriesStartTimes.Add(entryId, curTime);
        }

        //Активация действий
        GetEntryById(entryId).FinishActivation();
    }

    //Деактивировать задачу
    public void DeactivateEntry(string entryId)
    {
        float curTime = GetTimeFromSceneStart();
        // As with activation, only the latest deactivation time is kept.
        if (entriesStopTimes.ContainsKey(entryId))
        {
            entriesStopTimes[entryId] = curTime;
        }
        else
        {
            entriesStopTimes.Add(entryId, curTime);
        }

        //Деактивация действий
        GetEntryById(entryId).FinishDeactivation();
    }

    //Показать/спрятать подсказку
    public void ShowTip(bool show)
    {
        tip.Show(show);
    }

    //Определить текущее видимое положение
    public bool IsTipVisible()
    {
        return tip.IsVisible();
    }

    //Установить текст и обновить позицию
    public void SetTipText(string textId)
    {
        tip.SetText(textId);
    }

    //Установить возможность нажатия на бэки
    public void EnableBackSheldClicks(bool enable)
    {
        tip.EnableBackSheldClicks(enable);
    }

    //Установить доступность кнопки OK
    public void EnableOkButtonForTip(bool enable)
    {
        tip.EnableOkButton(enable);
    }

    //Выравнивание подсказки
    public void SetTipAlignment(UITutorialTip.HorizontalAlignment horizontalAlignment, 
        UITutorialTip.VerticalAlignment verticalAlignment, float gorizontalOffset = 0.0f, float verticalOffset = 0.0f)
    {
        tip.SetAlignment(horizontalAlignment, verticalAlignment, gorizontalOffset, verticalOffset);
    }


    //Отметить, что на задачу было нажатие
    public void MarkEntryHit(string entryId)
    {
    }

    //Определить, было ли нажатие на задачу в прошлом
    public bool WasEntryHit(string entryId)
    {
        return false;
    }


    //Получить дату активации выполнения задачи entryId. +Inf - если вообще не была активирована
    public float GetEntryActivationTime(string entryId)
    {
        float entryTime;
        if (!entriesStartTimes.TryGetValue(entryId, out entryTime))
        {
            // Infinity lets callers compare times directly: an entry never activated is never
            // earlier than any real time.
            entryTime = float.PositiveInfinity;
        }
        return entryTime;
    }

    //Получить дату деактивации выполнения задачи entryId. +Inf - если вообще не была деактивирована
    public float GetEntryDeactivationTime(string entryId)
    {
        float entryTime;
        if (!entriesStopTimes.TryGetValue(entryId, out entryTime))
        {
            entryTime = float.PositiveInfinity;
        }
        return entryTime;
    }

    //Получить время, прошедшее с определения сцены. Время с конца предыдущего обучения
    public float GetTimeFromSceneStart()
    {
        // Elapsed scene time, not absolute Time.time, so it matches the stored start and stop
        // times.
        return Time.time - timeOfSceneStart;
    }


    //Очистить список объектов, к которым подсказка может вести
    public void ClearObjectsCollection()
    {
        simpleGameObjectsCollection.Clear();
    }

    //Добавить очередной объект для ведения
    public void AddToObjectsCollection(ObvoNexGameObject obj)
    {
        simpleGameObjectsCollection.Add(obj);
    }

    /// <summary>
    /// The live list is returned, so callers see and can change later additions.
    /// </summary>
    public ICollection<ObvoNexGameObject> GetObjectsCollection()
    {
        return simpleGameObjectsCollection;
    }

    public int GetObjectsCountInCollection()
    {
        return simpleGameObjectsCollection.Count;
    }

    //Определить, есть ли какие-то активные задачи
    public bool HasActiveEntries()
    {
        // True as soon as one entry is Active; with no entries the result is false.
        bool result = false;
        foreach (var entry in entriesById.Values)
        {
            if (entry.EntryPublicState == TutorialEntry.PublicState.Active)
            {
                result = true;
                break;
            }
        }
        return result;
    }


    //Очистить список UI-элементов
    public void ClearUICollection()
    {
        uiCollection.Clear();
    }

    //Добавить UI-элемент в список для перетаскивания
    public void AddToUICollection(UITutorialLink uiLink)
    {
        uiCollection.Add(uiLink);
    }

    //Удалить UI-элемент из списка для перетаскивания
    public void RemoveFromUICollection(UITutorialLink uiLink)
    {
        uiCollection.Remove(uiLink);
    }

    /// <summary>
    /// The live list is returned, not a copy.
    /// </summary>
    public ICollection<UITutorialLink> GetUICollection()
    {
        return uiCollection;
    }

    public int GetUIObjectsCountInCollection()
    {
        return uiCollection.Count;
    }

    #endregion
}
