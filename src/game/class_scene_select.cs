/*
 * Shows a two-step level picker built from Unity immediate-mode GUI buttons over a background
 * image. init scales the button sizes by DB.getKoef and opens on the episode list. Clicking an
 * episode makes onGui show ten level buttons, and Back returns to the episode list. Clicking a
 * level stores a flat level index and asks the manager to switch to CLevelScene. getFiles lists
 * the background so the manager caches it before init.
 */
using UnityEngine;
using System.Collections.Generic;

///  Экран выбора уровня.
/// @ingroup class_app_scenes
public class CSelectScene : CScene
{
	private enum E_STATE
	{
		EPISODE,
		LEVEL
	};

	private const int LEVELS_COUNT = 10;
	private const int EPISODES_COUNT = 4;

	private E_STATE state;
	private CImage image;
	
	private int episode;
	private float GUI_WIDTH = 200.0f;
	private float GUI_HEIGHT = 120.0f;
	private float GUI_DELTA_X = 20.0f;
	private float GUI_DELTA_Y = 20.0f;

	/// Конструктор класса.
	/// @param _mgr Менеджер сцен.
	/// @param param Доп. параметр (пока не используется).
	public CSelectScene (CScenesMgr _mgr, object param)
	: base (_mgr, param)
	{
	}

	public override void init ()
	{
		base.init ();

		createGO ();
		enableGui ();

		image = new CImage ("@x@/back.jpg");

		GUI_WIDTH *= DB.getKoef ();
		GUI_HEIGHT *= DB.getKoef ();
		GUI_DELTA_X *= DB.getKoef ();
		GUI_DELTA_Y *= DB.getKoef ();

		state = E_STATE.EPISODE;
	}

	public override void release ()
	{
		// The image is only created in init, so it is released only when init has run.
		if (isInited ())
		{
			image.release ();
		}

		base.release ();
	}

	/// Обработка нажатия.
	public override void onGui ()
	{
		float curX = GUI_DELTA_X;
		float curY = GUI_DELTA_Y;

		int i;

		if (state == E_STATE.EPISODE)
		{
			for (i = 0; i < EPISODES_COUNT; i ++)
			{
				if (GUI.Button (
						new Rect (curX, curY, GUI_WIDTH, GUI_HEIGHT),
						"Episode " + (i + 1)
					))
				{
					episode = i;
					state = E_STATE.LEVEL;
				}

				curX += GUI_WIDTH + GUI_DELTA_X;
				// A row breaks when the next button and its gap would pass the render width. For
				// example, with an 800 width, 200 buttons and 20 gaps, curX goes 20, 240, 460,
				// 680, and 680+220>800, so three buttons fit per row.
				if (curX + GUI_WIDTH + GUI_DELTA_X > Render.getWidth ())
				{
					curX = GUI_DELTA_X;
					curY += GUI_DELTA_Y + GUI_HEIGHT;
				}
			}
		}
		else if (state == E_STATE.LEVEL)
		{
			for (i = 0; i < LEVELS_COUNT; i ++)
			{
				if (GUI.Button (
						new Rect (curX, curY, GUI_WIDTH, GUI_HEIGHT),
						"Level " + (i + 1)
					))
				{
					// Episode index 1 with the Level 5 button (i=4) gives 1*10+4=14.
					getMgr ().getGame ().getStore ().setCurLevel (episode * LEVELS_COUNT + i);
					getMgr ().switchScene (typeof (CLevelScene));
				}

				curX += GUI_WIDTH + GUI_DELTA_X;
				if (curX + GUI_WIDTH + GUI_DELTA_X > Render.getWidth ())
				{
					curX = GUI_DELTA_X;
					curY += GUI_DELTA_Y + GUI_HEIGHT;
				}
			}

			if (GUI.Button (
					new Rect (
						Render.getWidth () - GUI_DELTA_X - GUI_WIDTH,
						Render.getHeight () - GUI_DELTA_Y - GUI_HEIGHT,
						GUI_WIDTH, GUI_HEIGHT),
					"Back"
				))
			{
				state = E_STATE.EPISODE;
			}
		}
	}

	/// Отрисовка.
	public override void draw ()
	{
		base.draw ();

		image.draw ();
	}

	/// @return Список файлов, которые используются сценой.
	public override LinkedList<string> getFiles ()
	{
		LinkedList<string> files = new LinkedList<string> ();

		files.AddLast ("@x@/back.jpg");

		catFiles (files, base.getFiles ());
		return files;
	}
}
