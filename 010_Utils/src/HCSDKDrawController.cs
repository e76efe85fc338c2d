using System;
using UnityEngine;

/// <summary>
/// Класс управления отрисовкой визульаных блоков окружения для SDK.
/// </summary>
public class HCSDKDrawController : SingletonMonoBehaviour<HCSDKDrawController>
{
	/// <summary>
	/// Класс описывающий сцену и состояние отрисовки на ней.
	/// </summary>
	[Serializable]
	class LevelCanvasState
	{
		public string lvlName;
		public bool isCanvasEnabled;
	}

	/// <summary>
	/// Сцены на которых отрисовывается, отрисовывалось или будет отрисовывается какой-либо элемент SDK - фон или кнопка.
	/// </summary>
	[SerializeField]
	LevelCanvasState[] levels;

	/// <summary>
	/// Истина, если последняя сцена была загружена.
	/// </summary>
	bool isLevelLoaded;
	/// <summary>
	/// Счетчик блокировок на отрисовку канваса.
	/// - "+": Число блокировок (канвас выключен, отрисовка закрыта).
	/// - "-": Число разблокировок (канвас включен, отрисовка открыта).
	/// - "0": Равновесие.
	/// </summary>
	int lockCount;

	protected override void Awake()
	{
		DontDestroyOnLoad(gameObject);
		base.Awake();
	}

	void Update()
	{
		if (isLevelLoaded)
		{
			//Двигаемся по списку сцен с настройками, с лучшим совпадением. Так как нам интересен результат последней сцены, к ней и идем.
			//Просто Find не подошел, так как там новый масссив создается каждый раз.
			LevelCanvasState _canvasState = Array.FindLast(levels, l => l.lvlName == Application.loadedLevelName);
			//Если последняя загруженная сцена нас интересует, будем исходить из настроек.
			if (_canvasState != null)
			{
				//Если нужно показывать фон и кнопку - Пробуем рисовать.
				if (_canvasState.isCanvasEnabled)
				{
					EnableSDKDraw();
				}
				//Иначе - снимаем их с отрисовки.
				else
				{
					DisableSDKDraw();
				}
			}
			//Если мы не нашли последнюю загруженную сцену - снимаем и фон, и кнопку.
			else
			{
				// Scenes not listed get SDK drawing turned off.
				DisableSDKDraw();
			}

			//Обработка загрузки сцены законченна.
			isLevelLoaded = false;
		}
	}

	/// <summary>
	/// Загрузилась новая сцена (старая выгружена).
	/// </summary>
	public void LevelLoaded()
	{
		// Balances the counter first, so every scene starts from zero and the entry it applies
		// leaves it at 1 or -1.
		ClearLocks();
		isLevelLoaded = true;
	}

	/// <summary>
	/// Обнуляет счетчик блокировок/разблокировок.
	/// </summary>
	private void ClearLocks()
	{
		// Each Enable/Disable moves lockCount by one toward zero and calls the wrapper once per
		// step, e.g. a count of 3 makes three unlock calls.
		while (lockCount != 0)
		{
			//"+": Число блокировок (канвас выключен, отрисовка закрыта). Снимаем блокировку - включаем канвас, открываем отрисовку.
			if (lockCount > 0)
			{
				EnableSDKDraw();
			}
			//"-": Число разблокировок (канвас включен, отрисовка открыта). Добавляем блокировку - выключаем канвас, закрываем отрисовку.
			else if (lockCount < 0)
			{
				DisableSDKDraw();
			}
			//"0": Равновесие.
			else
			{
				//Нечего делать.
			}
		}
	}

	/// <summary>
	/// Разблокировать отрисовку SDK.
	/// Нужен для меню покупки.
	/// </summary>
	public void ForceUnlockSDKDraw()
	{
		// After the reset, one unlock leaves lockCount at -1.
		ClearLocks();
		EnableSDKDraw();
	}

	/// <summary>
	/// Выключает канвас и закрывает отрисовку SDK.
	/// </summary>
	private void DisableSDKDraw()
	{
		lockCount++;

		HCSDKWrapper.Instance.LockDrawSDK();
	}

	/// <summary>
	/// Включает канвас и открывает отрисовку SDK.
	/// </summary>
	private void EnableSDKDraw()
	{
		lockCount--;
		
		HCSDKWrapper.Instance.UnlockDrawSDK();
	}
}
