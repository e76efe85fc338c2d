using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils.Quality;

/// <summary>
/// Подталкиатель, выполняющай особую задачу: глаз с пальцем и задержка загрузки сцены.
/// На Stage переходить сразу - не вариант, так как от проверки платформы зависит попадание в ластбаттл и деплой.
/// Проверка платформы будет идти во время загрузки.
/// </summary>
public class HCSDKLoader : MonoBehaviour
{
	[SerializeField] private RuntimePlatform[] sdkPlatforms;
	[SerializeField] private string nextLevel;

	//Платформы на которых может отрисовываться графика SDK.
	public static RuntimePlatform[] SDKPlatforms { get; private set; }

	private void Awake()
	{
		// Static so other code can read the platform list; it stays null until this Awake runs,
		// and Update would throw before then.
		SDKPlatforms = sdkPlatforms;
	}

	private void Update()
	{
		//На платформах с SDK - ждем его инициализации, регистрации аккаунта и проверки качества графики.
		if (SDKPlatforms.Contains(Application.platform))
		{
			// When the SDK is disabled on its platform, the SDK readiness check is skipped.
			if (HCSDKWrapper.SDKEnabled)
			{
				if (HCSDKWrapper.IsReady()
					&& HCPlayerProfile.IsReady()
					&& QualityController.IsPassRequirements)
				{
					LoadGame();
				}
			}
			else if (HCPlayerProfile.IsReady()
					&& QualityController.IsPassRequirements)
			{
				LoadGame();
			}
		}
		//На платформах без SDK - ждем регистрации аккаунта и проверки качества графики.
		else if (HCPlayerProfile.IsReady()
					&& QualityController.IsPassRequirements)
		{
			LoadGame();
		}
	}

	private void LoadGame()
	{
		SceneManager.LoadScene(nextLevel);
		// Disabled so that LoadScene is not requested again on later frames while the load
		// proceeds.
		enabled = false;
	}
}
