using System;
using System.Collections.Generic;
using UnityEngine;

/// Менеджер сцен. Отвечает за загрузку данных и переключение между сценами.
/// @ingroup class_app_scenes
public class CScenesMgr : CRelator
{
	private CGame game;
	/// <summary>
	/// An unset state is PREPARE_SELF, so process first waits for the cache request made in the
	/// constructor.
	/// </summary>
	private E_STATE state;
	private bool needInitFonts;

	private CFonts fonts;
	private CScene currentScene;
	private CScene nextScene;
	private CLoadScene loadScene;
	private bool firstSwitch;
	private Type sceneType;
	private object sceneParam;

	/// Конструктор класса.
	/// @param _game Игра.
	public CScenesMgr (CGame _game)
	{
		game = _game;
		firstSwitch = true;

		fonts = new CFonts (game);
		loadScene = new CLoadScene (this, null);

		LinkedList<string> files = loadScene.getFiles ();
		catFiles (files, fonts.getFiles ());

		// Loading screen and font files are cached before any scene can be shown.
		Fwk.getResMgr ().cacheFiles (files);
	}

	public override void release ()
	{
		base.release ();

		if (currentScene != null)
		{
			currentScene.release ();
		}

		// After a load both fields hold the same scene; this check keeps it from being released
		// twice.
		if (nextScene != null && nextScene != currentScene)
		{
			nextScene.release ();
		}

		if (loadScene != null)
		{
			loadScene.release ();
		}

		if (fonts != null)
		{
			fonts.release ();
		}
	}

	/// Проверка на использовании менеджера сцен.
	/// @return true - если состояние - READY.
	public bool isPrepared ()
	{
		return state == CScenesMgr.E_STATE.READY;
	}

	/// Состояния менеджера сцен.
	private enum E_STATE
	{
		/// <summary>
		/// Keep this first: an unset state field is 0, which starts the manager here.
		/// </summary>
		PREPARE_SELF,
		READY,
		SWITCH,
		PREPARE,
		LOAD,
		PROCESS
	}

	/// Обработка.
	/// Если нужно переключиться между сценами, то:
	/// - перейти в режим приготовления следующей сцены.
	/// Если идёт приготовление, то:
	/// - обработать приготовление следующей сцены.
	/// - если следующая сцена готова, то:
	///   - закешировать файлы шрифтов, экрана загрузки и следующей сцены.
	///   - перейти в режим загрузки.
	/// В режиме загрузки:
	/// - обработать файлы шрифтов.
	/// - по окончании загрузки следующей сцены:
	///   - перейти в режим обработки.
	///   - обработать загрузку файлов шрифтов.
	///   - обнулить текущую сцену и записать на её место следующую.
	///   - инициализировать текущую сцену.
	/// В режиме обработки:
	/// - обработать текущую сцену.
	public void process ()
	{
		if (state == E_STATE.PREPARE_SELF)
		{
			if (Fwk.getResMgr ().isCacheDone ())
			{
				state = E_STATE.READY;
				fonts.reinit ();

				loadScene.init ();
				loadScene.process ();

				game.getCollector ().onLoadingStart ();
			}
		}
		else if (state == E_STATE.READY)
		{
			loadScene.process ();
		}
		else if (state == E_STATE.PREPARE)
		{
			// prepare() is polled on every call until it returns true.
			if (nextScene.prepare ())
			{
				LinkedList<string> files = nextScene.getFiles ();
				catFiles (files, fonts.getFiles ());
				catFiles (files, loadScene.getFiles ());
				if (fonts.isNeedReinit ())
				{
					catFiles (files, fonts.getFiles ());
				}

				Fwk.getResMgr ().cacheFiles (files);

				state = E_STATE.LOAD;

				game.getCollector ().onLoadingStart ();
			}
		}
		else if (state == E_STATE.LOAD)
		{
			// Loading also waits for as long as the Chartboost module asks to wait.
			if (Fwk.getResMgr ().isCacheDone () && !game.getChartboost ().isNeedWait ())
			{
				state = E_STATE.PROCESS;

				if (fonts.isNeedReinit ())
				{
					fonts.reinit ();
				}

				// nextScene keeps the same reference; release() depends on the inequality check
				// for that.
				currentScene = nextScene;
				currentScene.init ();
			}

			loadScene.process ();
		}
		else if (state == E_STATE.PROCESS)
		{
			currentScene.process ();
		}
		else if (state == E_STATE.SWITCH)
		{
			// The old scene is released before the new one is built; it is null on the first
			// switch.
			if (currentScene != null)
			{
				currentScene.release ();
				currentScene = null;
			}

			// Scene types need a public (CScenesMgr, object) constructor, or CreateInstance
			// throws.
			nextScene = (CScene) Activator.CreateInstance (sceneType, this, sceneParam);
			state = E_STATE.PREPARE;
		}
	}

	/// Рисование.
	/// Если текущее состояние - PROCESS, тогда:
	/// - Рисуется текущая сцена.
	/// Если текущее состояние соответсвует загрузке, тогда:
	/// - рисуется сцена загрузки.
	public void draw ()
	{
		// SWITCH and PREPARE_SELF draw nothing.
		if (state == E_STATE.PROCESS)
		{
			currentScene.draw ();
		}
		else if (state == E_STATE.READY
				 || state == E_STATE.LOAD
				 || state == E_STATE.PREPARE)
		{
			loadScene.draw ();
		}
	}

	/// Проверка на загрузки.
	/// @return true - если состояние равно LOAD.
	public bool isLoading ()
	{
		return state == E_STATE.LOAD;
	}

	public CGame getGame ()
	{
		return game;
	}

	/// @return Ссылку на сторадж.
	public CStore getStore ()
	{
		return game.getStore ();
	}

	/// @return Ссылку на локализацию.
	public CLoc getLoc ()
	{
		return game.getLoc ();
	}

	/// @param text Текст.
	/// @return Локализованный текст.
	public string getText (string text)
	{
		return getLoc ().getText (text);
	}

	/// @return Ссылку на шрифты.
	public CFonts getFonts ()
	{
		return fonts;
	}

	/// Переключиться на новую сцену.
	/// @param _sceneType Класс новой сцены.
	public void switchScene (Type _sceneType)
	{
		switchScene (_sceneType, null);
	}

	/// Переключиться на новую сцену.
	/// @param _sceneType Класс новой сцены.
	/// @param _sceneParam Параметр новой сцены.
	public void switchScene (Type _sceneType, object _sceneParam)
	{
		sceneType = _sceneType;
		sceneParam = _sceneParam;
		state = E_STATE.SWITCH;

		// Only the first switch skips loadScene.update.
		if (firstSwitch)
		{
			firstSwitch = false;
		}
		else
		{
			loadScene.update (fonts.isNeedReinit ());
		}

		// The loading screen is processed and drawn here, before process() handles SWITCH.
		loadScene.process ();
		loadScene.draw ();
	}

	/// Добавить файлы в список файлов для кеширования.
	/// @param dstList Список, в который добавляем файлы.
	/// @param srcList Список файлов, которые мы добавляем.
	private void catFiles (LinkedList<string> dstList, LinkedList<string> srcList)
	{
		// Adds only values not yet in dstList, in source order. Contains scans the whole list, so
		// cost grows with both lengths.
		for (LinkedListNode<string> src = srcList.First; src != null; src = src.Next)
		{
			if (!dstList.Contains (src.Value))
			{
				dstList.AddLast (src.Value);
			}
		}
	}
}
