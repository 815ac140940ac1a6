/*
 * An in-game level editor built as a single state machine on the E_STATE field. The constructor
 * registers update, GUI and post-render callbacks and may start loading a params file. onGui draws
 * the toolbar and the one modal window that matches the current state; those window callbacks
 * create, clone, delete or replace objects and levels. onUpdate handles picking, dragging, key
 * edits and right-click menus in NONE and SELECTED, and polls the file dialog and the WWW loaders
 * in the waiting states. resetState is the shared transition: it drops the selection, dialog,
 * radius overlay and loaders, so callers set any follow-up state or loader only after calling it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Editor object whose callbacks (onUpdate, onGui, onPostRender) stay active until hidden; hiding
/// turns off update and post-render but keeps the GUI so the "Edit Off" button can bring it back.
/// </summary>
public class CEditor : CRelator
{
    /// <summary>
    /// Base button size and spacing before scaling; the constructor multiplies all four by
    /// DB.getKoef() and again by 1.5 on iOS, and every toolbar and window layout is built from
    /// them.
    /// </summary>
    float GUI_WIDTH = 90;
    float GUI_HEIGHT = 50;
    float GUI_DELTA_X = 10;
    float GUI_DELTA_Y = 20;

    /// <summary>
    /// Labels come in Off/On pairs: toggle button i shows menu1[i * 2 + flag], so false picks the
    /// even entry and true the odd one. For example the grid toggle (i = 1) with the grid on reads
    /// index 3, "Grid On". The last pair shows "SVN Params" when assetsEnabled is false and "Real
    /// Params" when true.
    /// </summary>
    string[] menu1 = new string[] {
        "Edit Off", "Edit On",
        "Grid Off", "Grid On",
        "Centrate Off", "Centrate On",
        "SelectAny Off", "SelectAny On",
        "SVN Params", "Real Params"
    };
    /// <summary>
    /// onGui matches these by index (0 new level, 1 set data, 2 save, 3 open, 4 reset), so
    /// reordering the array changes which action each button runs.
    /// </summary>
    string[] menu2 = new string[] { "New level", "Set data", "Save", "Open", "Reset" };

    /// <summary>
    /// NONE and SELECTED take scene input. CREATING, NEW, SET_DATA, SELECTED_MENU, OPEN_URL,
    /// POST_OPEN and MESSAGE draw a window. SAVE and OPEN wait for the file dialog. POST_OPEN,
    /// POST_SAVE and OPEN_PARAMS wait for WWW loaders polled in onUpdate.
    /// </summary>
    enum E_STATE
    {
        NONE, SELECTED,
        CREATING, NEW,
        SAVE, OPEN,
        SET_DATA, SELECTED_MENU,
        MESSAGE,
        POST_OPEN,
        POST_SAVE,
        OPEN_URL,
        OPEN_PARAMS
    };
    /// <summary>
    /// Buttons per row in the creation window; it sets both the window size in onUpdate and the
    /// wrap point in windowCreating.
    /// </summary>
    const int CREATES_PER_WIDTH = 4;
    /// <summary>
    /// One palette entry: the button label, the data name passed to the constructor, and the type
    /// built with Activator.CreateInstance(type, level, dataName), so each listed type needs a
    /// constructor taking those two arguments.
    /// </summary>
    struct SCreate
    {
        public string name;
        public string dataName;
        public System.Type type;

        public SCreate(string _name, string _dataName, System.Type _type)
        {
            name = _name;
            dataName = _dataName;
            type = _type;
        }
    };
    E_STATE state;
    /// <summary>
    /// Order matters: the first four entries are the ones placed by holding keys 1 to 4 while
    /// clicking.
    /// </summary>
    LinkedList<SCreate> creates;
    /// <summary>
    /// Frames to ignore clicks after a window opens; onUpdate counts it down and checkWindowOut
    /// reports nothing while it is positive, so the right click that opened a window does not close
    /// it at once.
    /// </summary>
    int winBlock;
    /// <summary>
    /// Shared by every modal window; each entry into a window state recomputes its size and
    /// position, and checkWindowOut tests clicks against it.
    /// </summary>
    Rect windowRect;
    Rect nameWindowRect;
    /// <summary>
    /// When hideEnabled is true, update and post-render are off and only one button is drawn;
    /// centrateEnabled snaps positions to hex centres; selectAnyEnabled lets CGround objects be
    /// picked; assetsEnabled picks which params file is loaded.
    /// </summary>
    bool gridEnabled;
    bool hideEnabled;
    bool centrateEnabled;
    bool selectAnyEnabled;
    bool assetsEnabled;

    /// <summary>
    /// Form fields are kept as raw strings so partly typed text survives between GUI frames; they
    /// are parsed only when OK is pressed, and parse errors become messages.
    /// </summary>
    struct SLevelForm
    {
        public string sizeX, sizeY;
        public string deltaX, deltaY;
        public bool centrateX, centrateY;
        public bool simmetric;
    }
    SLevelForm levelForm;
    /// <summary>
    /// Message queue; while it is not empty, resetState switches to MESSAGE instead of NONE, and
    /// windowMessage shows the first entry.
    /// </summary>
    LinkedList<string> msgs;
    /// <summary>
    /// Range overlay, created in selectParty only for towers and released in resetState.
    /// </summary>
    CGuiRadius radius;
    CGuiSelectFile fileDialog;
    IParty selectedParty;
    CLevelScene scene;
    CLevel level;
    /// <summary>
    /// Set when a left click selects an object; while true, cursor movement drags the object, and
    /// releasing the touch clears it.
    /// </summary>
    bool downed;
    /// <summary>
    /// World position of the selected object when it was picked, used as the drag origin; in
    /// CREATING it instead holds the clicked point where a new object will be placed.
    /// </summary>
    Vector2 selectedPosite;
    /// <summary>
    /// Touch position at selection time; the drag offset is the current touch minus this.
    /// </summary>
    Vector2 selectedTouchPosite;
    /// <summary>
    /// Both loaders are polled in onUpdate and set to null by resetState, which is why every code
    /// path assigns them only after calling resetState.
    /// </summary>
    WWW levelLoader;
    WWW dataLoader;
    string url;
    /// <summary>
    /// Shown in the top-right box and passed to the file dialog as the default name; starts as
    /// "???".
    /// </summary>
    string lastFileName;

    /// <summary>
    /// Sets defaults, fills the creation palette and form, scales the GUI, centres the camera and
    /// lays out the file-name box; if the external levels folder exists it also starts loading its
    /// params file.
    /// </summary>
    public CEditor(CLevelScene _scene)
    {
        scene = _scene;
        level = scene.getLevel();
        createGO();
        enableUpdate();
        enableGui();
        enablePostRender();
        gridEnabled = true;
        hideEnabled = false;
        centrateEnabled = true;
        selectAnyEnabled = false;
        msgs = new LinkedList<string>();
        state = E_STATE.NONE;

        // Palette shown in the creation window, four per row; entries may share a type (the four
        // snags) and differ only by data name.
        creates = new LinkedList<SCreate>();
        creates.AddLast(new SCreate("Active", "active_tower", typeof(CQueueActiveTower)));
        creates.AddLast(new SCreate("Splash", "splash_tower", typeof(CSimpleExTower)));
        creates.AddLast(new SCreate("Passive", "passive_tower", typeof(CQueuePassiveTower)));
        creates.AddLast(new SCreate("Kicker", "kick_tower", typeof(CKickTower)));
        creates.AddLast(new SCreate("Capitan", "capitan_tower", typeof(CCapitanTower)));
        creates.AddLast(new SCreate("Sniper", "sniper_tower", typeof(CSniperTower)));
        creates.AddLast(new SCreate("Bowling", "bowling_tower", typeof(CSimpleTower)));
        creates.AddLast(new SCreate("Cheer-lead", "cheer_tower", typeof(CCheerTower)));
        creates.AddLast(new SCreate("Snag", "snag", typeof(CSnag)));
        creates.AddLast(new SCreate("Snag2", "snag2", typeof(CSnag)));
        creates.AddLast(new SCreate("Snag3", "snag3", typeof(CSnag)));
        creates.AddLast(new SCreate("Snag4", "snag4", typeof(CSnag)));
        creates.AddLast(new SCreate("Mound", "mound", typeof(CMound)));
        creates.AddLast(new SCreate("Ground", "ground", typeof(CGround)));
        creates.AddLast(new SCreate("Border", "border", typeof(CDecor)));
        creates.AddLast(new SCreate("Cup", "cup", typeof(CCup)));
        creates.AddLast(new SCreate("Auditory", "auditory", typeof(CAuditory)));
        creates.AddLast(new SCreate("Explode", "splash_shell2_explode", typeof(CExplode)));
        creates.AddLast(new SCreate("Pedestal", "pedestal", typeof(CPedestal)));

        // сетапим форму создания уровня
        levelForm.sizeX = "6";
        // Form defaults: a 6 by 4 grid, zero offsets, centred only vertically, symmetric.
        levelForm.sizeY = "4";
        levelForm.deltaX = "0.0";
        levelForm.deltaY = "0.0";
        levelForm.centrateX = false;
        levelForm.centrateY = true;
        levelForm.simmetric = true;

        // увеличиваем размер GUI в зависимости от размера экрана устройства
        GUI_WIDTH *= DB.getKoef();
        GUI_HEIGHT *= DB.getKoef();
        GUI_DELTA_X *= DB.getKoef();
        GUI_DELTA_Y *= DB.getKoef();
        // iOS gets a further 1.5 factor; with a koef of 2, for example, the width goes 90, then
        // 180, then 270.
        if (Platform.getCurrent() == E_PLATFORM.IOS)
        {
            GUI_WIDTH *= 1.5f;
            GUI_HEIGHT *= 1.5f;
            GUI_DELTA_X *= 1.5f;
            GUI_DELTA_Y *= 1.5f;
        }

        // грузим параметры данных
        if (Directory.Exists(Application.dataPath + "/../../resources/levels"))
        {
            // When the folder next to the project exists, its params.txt is loaded at start and
            // applied in the OPEN_PARAMS branch of onUpdate; otherwise assetsEnabled starts true
            // and nothing is loaded until the toggle is pressed.
            assetsEnabled = false;
            dataLoader = new WWW(Platform.getWWWLocalPrefix() + Application.dataPath + "/../../resources/levels/params.txt");
            state = E_STATE.OPEN_PARAMS;
        }
        else
        {
            assetsEnabled = true;
        }

        // позиционируем камеру в центр
        MainCamera.setPosite2(Render.getHalfWidth(), Render.getHalfHeight());

        // имя открытого файла
        lastFileName = "???";

        // окошко с именем открытого файла
        nameWindowRect.width = GUI_WIDTH * 1.5f;
        // The file-name box is 1.5 buttons wide and half a button high, aligned to the right edge
        // with a GUI_DELTA_X margin.
        nameWindowRect.height = GUI_HEIGHT / 2;
        nameWindowRect.x = Render.getWidth() - nameWindowRect.width - GUI_DELTA_X;
        nameWindowRect.y = GUI_DELTA_Y;
    }

    /// <summary>
    /// Also releases the file dialog and range overlay if they exist, since they are not part of
    /// the base object.
    /// </summary>
    public override void release()
    {
        base.release();
        if (fileDialog != null)
        {
            fileDialog.release();
        }
        if (radius != null)
        {
            radius.release();
        }
    }

    /// <summary>
    /// Draws the grid in white when enabled, then a green outline around the selected object: the
    /// corner is moved by the object's minimum extent plus one pixel and the size shrinks by two,
    /// leaving a one-pixel inset on each side.
    /// </summary>
    public override void onPostRender()
    {
        // рисуем внутренности
        if (gridEnabled)
        {
            level.getGrid().draw(level.getFrontGraphics(), new Color(1, 1, 1, 1));
        }
        if (selectedParty != null)
        {
            Vector2 posite = MainCamera.toSelfScreen(level.getFrontGraphics(), selectedParty.getPosite());
            posite += selectedParty.getMin2() + new Vector2(1, 1);
            Render.drawRect(new CRect(posite.x, posite.y, selectedParty.getSizeX() - 2, selectedParty.getSizeY() - 2),
                Color.green, 0);
        }
    }

    /// <summary>
    /// Draws the window for the current state first, then the file-name box, then two rows of
    /// buttons. Windows for CREATING, NEW, SET_DATA, SELECTED_MENU and OPEN_URL close when a click
    /// lands outside them; POST_OPEN and MESSAGE close only when loading ends or OK is pressed.
    /// </summary>
    public override void onGui()
    {
        Utils.clearGuiSkin();

        // рисуем окна
        if (!hideEnabled)
        {
            if (state == E_STATE.CREATING)
            {
                GUI.Window(0, windowRect, windowCreating, "New object");
                if (checkWindowOut())
                {
                    resetState();
                }
            }
            else if (state == E_STATE.NEW)
            {
                GUI.Window(0, windowRect, windowNew, "New level");
                if (checkWindowOut())
                {
                    resetState();
                }
            }
            else if (state == E_STATE.SET_DATA)
            {
                GUI.Window(0, windowRect, windowSetData, "Set data");
                if (checkWindowOut())
                {
                    resetState();
                }
            }
            else if (state == E_STATE.SELECTED_MENU)
            {
                GUI.Window(0, windowRect, windowSelectedMenu, "Object menu");
                if (checkWindowOut())
                {
                    resetState();
                }
            }
            else if (state == E_STATE.OPEN_URL)
            {
                GUI.Window(0, windowRect, windowOpenUrl, "Open url");
                if (checkWindowOut())
                {
                    resetState();
                }
            }
            else if (state == E_STATE.POST_OPEN)
            {
                GUI.Window(0, windowRect, windowPostOpen, "Open");
            }
            else if (state == E_STATE.MESSAGE)
            {
                GUI.Window(0, windowRect, windowMessage, "Message");
            }
        }

        // показываем имя открытого файла
        GUI.TextField(nameWindowRect, lastFileName);

        // рисуем кнопки
        float posiX = GUI_DELTA_X;
        // Toolbar origin; the toggle row starts here and the action row is one button height plus
        // one gap below it.
        float posiY = GUI_DELTA_Y;

        // In hidden mode only the "Edit Off" button is drawn, and pressing it turns update and
        // post-render back on.
        if (hideEnabled)
        {
            if (GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), menu1[0]))
            {
                hideEnabled = false;
                enableUpdate();
                enablePostRender();
            }
        }
        else
        {
            // Runs once per Off/On pair (five times); each pass draws only the button whose index
            // matches i, then moves one button width plus one gap to the right.
            for (int i = 0; i < menu1.Length / 2; i++)
            {
                // Hiding turns off update and post-render and resets state, so any selection, open
                // window or pending load is dropped.
                if (i == 0 && GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), menu1[i * 2 + 1]))
                {
                    hideEnabled = true;
					if(hideEnabled)
					{
						disableUpdate();
						disablePostRender();
						resetState();
					} else
					{
						MainCamera.setPosite2(Render.getHalfWidth(), Render.getHalfHeight());
					}
                }
                // Convert.ToInt32 maps false to 0 and true to 1, picking the Off or On label of
                // the pair.
                if (i == 1 && GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), menu1[i * 2 + System.Convert.ToInt32(gridEnabled)]))
                {
                    gridEnabled = !gridEnabled;
                }
                if (i == 2 && GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), menu1[i * 2 + System.Convert.ToInt32(centrateEnabled)]))
                {
                    centrateEnabled = !centrateEnabled;
                }
                if (i == 3 && GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), menu1[i * 2 + System.Convert.ToInt32(selectAnyEnabled)]))
                {
                    selectAnyEnabled = !selectAnyEnabled;
                }
                // resetState runs first because it clears dataLoader; then a fresh loader is
                // started from the packaged levels path or from the external folder, and
                // OPEN_PARAMS waits for it.
                if (i == 4 && GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), menu1[i * 2 + System.Convert.ToInt32(assetsEnabled)]))
                {
                    resetState();
                    assetsEnabled = !assetsEnabled;
                    if (assetsEnabled)
                    {
                        dataLoader = new WWW(Platform.getWWWLocalPrefix() + Pather.getLocalPath("levels/params.txt"));
                    }
                    else
                    {
                        dataLoader = new WWW(Platform.getWWWLocalPrefix() + Application.dataPath + "/../../resources/levels/params.txt");
                    }
                    state = E_STATE.OPEN_PARAMS;
                }
                posiX += GUI_DELTA_X + GUI_WIDTH;
            }

            // Second row: the action buttons from menu2.
            posiX = GUI_DELTA_X;
            posiY += GUI_DELTA_Y + GUI_HEIGHT;

            for (int i = 0; i < menu2.Length; i++)
            {
                if (GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), menu2[i]))
                {
                    if (i == 0) // new level
                    {
                        resetState();
                        state = E_STATE.NEW;
                        // The New level window is four buttons wide with five gaps, matching the
                        // four columns drawn by windowNew, and is centred on screen.
                        windowRect.width = GUI_DELTA_X * 5 + GUI_WIDTH * 4;
                        windowRect.height = GUI_DELTA_Y * 3 + GUI_HEIGHT * 4;
                        windowRect.x = Render.getHalfWidth() - windowRect.width / 2;
                        windowRect.y = Render.getHalfHeight() - windowRect.height / 2;
                    }
                    else if (i == 1) // level data
                    {
                        resetState();
                        state = E_STATE.SET_DATA;
                        // The offset fields are reset to "0.0" each time the window opens, so the
                        // values always start at no shift.
                        levelForm.deltaX = "0.0";
                        levelForm.deltaY = "0.0";
                        windowRect.width = GUI_DELTA_X * 3 + GUI_WIDTH * 2;
                        windowRect.height = GUI_DELTA_Y * 3 + GUI_HEIGHT * 3;
                        windowRect.x = Render.getHalfWidth() - windowRect.width / 2;
                        windowRect.y = Render.getHalfHeight() - windowRect.height / 2;
                    }
                    else if (i == 2) // save
                    {
                        resetState();
                        state = E_STATE.SAVE;
                        // On iOS the save dialog points at Platform.getSavePath(); elsewhere it
                        // uses the external levels folder. The dialog is then polled in the SAVE
                        // branch of onUpdate.
                        if (Platform.getCurrent() == E_PLATFORM.IOS)
                        {
                            fileDialog = new CGuiSelectFile(Platform.getSavePath(), "lvl", true, lastFileName);
                        }
                        else
                        {
                            fileDialog = new CGuiSelectFile(Application.dataPath + "/../../resources/levels", "lvl", true, lastFileName);
                        }
                    }
                    else if (i == 3) // open
                    {
                        resetState();
                        state = E_STATE.OPEN;
                        // On iOS the open dialog reads Platform.getResourcesPath() and passes true
                        // as its third argument; elsewhere it uses the external folder and passes
                        // false.
                        if (Platform.getCurrent() == E_PLATFORM.IOS)
                        {
                            fileDialog = new CGuiSelectFile(Platform.getResourcesPath(), "lvl", true, lastFileName);
                        }
                        else
                        {
                            fileDialog = new CGuiSelectFile(Application.dataPath + "/../../resources/levels", "lvl", false, lastFileName);
                        }
                    }
                    else if (i == 4) // reset
                    {
                        // Restarts the current level in place; nothing is reloaded from disk.
                        resetState();
                        level.restart();
                    }
                }
                posiX += GUI_DELTA_X + GUI_WIDTH;
            }
        }
    }
    
    /// <summary>
    /// Runs in a fixed order: overlay refresh, winBlock countdown, picking and creation for
    /// NONE/SELECTED, dragging and key edits for SELECTED, right-click creation window, then one
    /// polling branch for the waiting states.
    /// </summary>
    public override void onUpdate()
    {
        // рисуем ограничители у обьекта, только что редактируемого
        if (radius != null)
        {
            radius.process();
            radius.draw();
        }

        // обрабатываем состояния и вводы
        if (winBlock > 0)
        {
            winBlock--;
        }
        if (state == E_STATE.NONE || state == E_STATE.SELECTED)
        {
            // Holding 1 to 4 while clicking places one of the first four palette entries directly
            // at the cursor, without opening the creation window.
            bool selectedInput = Input.GetKey(KeyCode.Alpha1) || Input.GetKey(KeyCode.Alpha2) ||
                    Input.GetKey(KeyCode.Alpha3) || Input.GetKey(KeyCode.Alpha4);
            if (Fwk.getTouch().isDown() && selectedInput != false) // from solid input
            {
                // Index into the palette: 0 for key 1, up to 3 for key 4; the loop then walks that
                // many nodes from the head of the list.
                int offsetCreate = 0;
                if (Input.GetKey(KeyCode.Alpha2))
                {
                    offsetCreate = 1;
                }
                else if (Input.GetKey(KeyCode.Alpha3))
                {
                    offsetCreate = 2;
                }
                else if (Input.GetKey(KeyCode.Alpha4))
                {
                    offsetCreate = 3;
                }
                LinkedListNode<SCreate> create = creates.First;
                for (int i = 0; i < offsetCreate; i++)
                {
                    create = create.Next;
                }

                // The touch point is converted to world space through the plain graphics and, when
                // snapping is on, rounded to the centre of its hex.
                Vector2 posite = MainCamera.fromSelfScreen(level.getPlainGraphics(), Fwk.getTouch().getPosite2());
                if (centrateEnabled)
                {
                    posite = level.getGrid().fromHex(level.getGrid().toHex(posite));
                }

                // The new object is selected before it is activated; selectParty sets state to
                // SELECTED, so the SELECTED block below also runs in this same frame.
                selectedParty = (IParty)System.Activator.CreateInstance(create.Value.type, level, create.Value.dataName);
                selectedParty.setPosite2(posite);
                selectParty(selectedParty);
                selectedParty.activate();

                level.restartMoves();
            }
            else if (Fwk.getTouch().isDown() || Input.GetKeyDown(KeyCode.Mouse1)) // from mouse input
            {
                // The previous selection is kept so a right click on the same object can be told
                // apart; resetState then clears the selection before the hit test picks again.
                IParty lastParty = selectedParty;
                resetState();
                
                // Checks every party group for objects that are not released and whose
                // screen-space bounding box strictly contains the touch point.
                for (int p = 0; p < (int)E_PARTY.COUNT; p++)
                {
                    for (LinkedListNode<IParty> iter = level.getPartys((E_PARTY)p).First; iter != null; iter = iter.Next)
                    {
                        Vector3 posite = MainCamera.toScreenCoords(iter.Value.getGraphics(), iter.Value.getPosite());
                        if (!iter.Value.isReleased() &&
                            posite.x + iter.Value.getMinX() < Fwk.getTouch().getPositeX() &&
                            posite.x + iter.Value.getMaxX() > Fwk.getTouch().getPositeX() &&
                            posite.y + iter.Value.getMinY() < Fwk.getTouch().getPositeY() &&
                            posite.y + iter.Value.getMaxY() > Fwk.getTouch().getPositeY())
                        {
                            // Among overlapping hits, the first hit is taken; a front-graphics hit
                            // replaces a plain-graphics one; between two front hits the lower Y
                            // wins; between two plain hits the higher Z wins. For example, front
                            // objects at Y 5 and Y 3 both under the cursor end with the one at Y
                            // 3. Ground objects are never picked unless selectAnyEnabled is on.
                            bool additional = false;
                            if (selectedParty == null)
                            {
                                additional = true;
                            }
                            else if (selectedParty.getGraphics().GetType() == typeof(CPlainGraphics) &&
                                    iter.Value.getGraphics().GetType() == typeof(CFrontGraphics))
                            {
                                additional = true;
                            }
                            else if (selectedParty.getGraphics().GetType() == typeof(CFrontGraphics) &&
                                    iter.Value.getGraphics().GetType() == typeof(CFrontGraphics) &&
                                    selectedParty.getPositeY() > iter.Value.getPositeY())
                            {
                                additional = true;
                            }
                            else if (selectedParty.getGraphics().GetType() == typeof(CPlainGraphics) &&
                                    iter.Value.getGraphics().GetType() == typeof(CPlainGraphics) &&
                                    selectedParty.getPositeZ() < iter.Value.getPositeZ())
                            {
                                additional = true;
                            }
                            if (!selectAnyEnabled && iter.Value.GetType() == typeof(CGround))
                            {
                                additional = false;
                            }
                            if (additional)
                            {
                                selectedParty = iter.Value;
                            }
                        }
                    }
                }

                if (selectedParty != null)
                {
                    // A right click on the object that was already selected opens the object menu.
                    // A right click on any other object leaves state at NONE, so the right-click
                    // check further down opens the creation window instead.
                    if (Input.GetKeyDown(KeyCode.Mouse1))
                    {
                        if (lastParty == selectedParty && lastParty != null)
                        {
                            state = E_STATE.SELECTED_MENU;
                            // The menu is placed at the cursor, with Y flipped into GUI space,
                            // then clamped so it stays fully on screen; grid parties get one more
                            // row for the Flip button.
                            winBlock = 4;
                            windowRect.width = GUI_DELTA_X * 2 + GUI_WIDTH;
                            if (selectedParty.GetType().IsSubclassOf(typeof(CGridParty)))
                            {
                                windowRect.height = GUI_DELTA_Y * 4 + GUI_HEIGHT * 3;
                            }
                            else
                            {
                                windowRect.height = GUI_DELTA_Y * 3 + GUI_HEIGHT * 2;
                            }
                            Vector2 posite = MainCamera.toScreenCoords(level.getFrontGraphics(), Fwk.getTouch().getPosite2());
                            windowRect.x = posite.x;
                            windowRect.y = Render.getHeight() - posite.y - windowRect.height;
							if(windowRect.x < 0)
							{
								windowRect.x = 0;
							}
							else if(windowRect.x + windowRect.width > Render.getWidth())
							{
								windowRect.x = Render.getWidth() - windowRect.width;
							}
							if(windowRect.y < 0)
							{
								windowRect.y = 0;
							}
							else if(windowRect.y + windowRect.height > Render.getHeight())
							{
								windowRect.y = Render.getHeight() - windowRect.height;
							}
                        }
                    }
                    else
                    {
                        // выбраный обьект замечен первый раз, обработаем как нудо
                        selectParty(selectedParty);
                        downed = true;
                    }
                }
            }
            else if (selectedParty != null && selectedParty.isReleased())
            {
                // If the selected object was released by other code, the selection is dropped.
                resetState();
            }
        }
        if (state == E_STATE.SELECTED)
        {
            // обрабатываем перемещение активного обьекта
            if (downed && Fwk.getTouch().getPosite2() != selectedTouchPosite)
            {
                // The new position is the position at selection time plus the world-space movement
                // of the touch since then, so the object keeps its offset from the cursor instead
                // of jumping to it.
                Vector2 newPosite = selectedPosite + (Vector2)MainCamera.fromSelfScreen(level.getPlainGraphics(),
                    Fwk.getTouch().getPosite2() - selectedTouchPosite);
                if (centrateEnabled)
                {
                    newPosite = level.getGrid().fromHex(level.getGrid().toHex(newPosite));
                }
                // The position is written, and moves recomputed, only when the value actually
                // changes, so snapping that stays on the same hex triggers no restart.
                if (selectedParty.getPosite2() != newPosite)
                {
                    selectedParty.setPosite2(newPosite);
                    if (radius != null)
                    {
                        radius.setPosite(selectedParty.getPosite2());
                    }
                    level.restartMoves();
                }
            }

            // завершаем перемещение при отпускании кнопки или перемещение без мыши
            if (Fwk.getTouch().isUp())
            {
                // Releasing the touch ends the drag; Delete and Insert are handled only on frames
                // when the touch was not just released.
                downed = false;
            }
            else
            {
                // обрабатываем кнопки для сдвига активного обьекта и изменение параметров
                if (Input.GetKeyUp(KeyCode.Delete))
                {
                    // The object is released first, then the selection and overlay are cleared.
                    selectedParty.release();
                    resetState();
                }
                if (Input.GetKeyUp(KeyCode.Insert))
                {
                    // Insert upgrades an upgradable tower and selects the object returned by
                    // upgrade, which rebuilds the range overlay for it.
                    if (selectedParty.getType() == E_PARTY.TOWER && ((CTower)selectedParty).isUpgradable())
                    {
                        selectParty(((CTower)selectedParty).upgrade());
                    }
                }
            }
            // Arrow keys nudge the selected object by one screen pixel converted to world units
            // along that axis; this is not snapped even when snapping is on.
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                selectedParty.setPositeY(selectedParty.getPositeY() +
                    MainCamera.fromScreenCoords(level.getPlainGraphics(), new Vector2(0, 1)).y);
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                selectedParty.setPositeY(selectedParty.getPositeY() +
                    MainCamera.fromScreenCoords(level.getPlainGraphics(), new Vector2(0, -1)).y);
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                selectedParty.setPositeX(selectedParty.getPositeX() +
                    MainCamera.fromScreenCoords(level.getPlainGraphics(), new Vector2(1, 0)).x);
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                selectedParty.setPositeX(selectedParty.getPositeX() +
                    MainCamera.fromScreenCoords(level.getPlainGraphics(), new Vector2(-1, 0)).x);
            }
        }

        // обработка вызова программы создания обьектов
        if (state == E_STATE.NONE || state == E_STATE.SELECTED)
        {
            // A right click in NONE or SELECTED opens the creation palette and stores the clicked
            // point in world space as the place for the new object.
            if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                resetState();
                state = E_STATE.CREATING;
                winBlock = 4;
                selectedPosite = level.getFrontGraphics().depreparePosite(Fwk.getTouch().getPosite2());
                // Rows are the count divided by four, rounded up: the 19 palette entries give 4
                // full rows plus 3, so 5 rows.
                int widthC = CREATES_PER_WIDTH;
                int heightC = creates.Count / widthC;
                if (creates.Count % widthC != 0)
                {
                    heightC++;
                }
                windowRect.width = GUI_WIDTH * widthC + GUI_DELTA_X * (widthC + 1);
                windowRect.height = GUI_HEIGHT * heightC + GUI_DELTA_Y * (heightC + 1);
                windowRect.x = Render.getHalfWidth() - windowRect.width / 2;
                windowRect.y = Render.getHalfHeight() - windowRect.height / 2;
            }
        }
        if (state == E_STATE.SAVE)
        {
            // A negative dialog result means it is still open, zero means cancelled, and a
            // positive result confirms the chosen path.
            if (fileDialog.getResult() >= 0)
            {
                if (fileDialog.getResult() > 0)
                {
                    // The path is read before resetState, because resetState releases the dialog
                    // and sets it to null.
                    string fileName = fileDialog.getFilePath();
                    resetState();
                    level.saveToFile(fileName, true);
                    level.setName(Path.GetFileName(fileName));
                    lastFileName = Path.GetFileName(fileName);
                    // The data file is the saved path with its extension swapped for ".txt", for
                    // example "levels/a.lvl" to "levels/a.txt"; it is reloaded into the level in
                    // POST_SAVE.
                    string dataName = fileName.Substring(0, fileName.LastIndexOf('.')) + ".txt";
                    dataLoader = new WWW(Platform.getWWWLocalPrefix() + dataName);
                    state = E_STATE.POST_SAVE;
                }
                else
                {
                    resetState();
                }
            }
        }
        else if (state == E_STATE.OPEN)
        {
            if (fileDialog.getResult() >= 0)
            {
                if (fileDialog.getResult() > 0)
                {
                    // Both the level file and its ".txt" data file start loading at the same time,
                    // and a centred "Loading..." window is shown while they run.
                    string fileName = fileDialog.getFilePath();
                    lastFileName = Path.GetFileName(fileName);
                    resetState();
                    levelLoader = new WWW(Platform.getWWWLocalPrefix() + fileName);
                    string dataName = fileName.Substring(0, fileName.LastIndexOf('.')) + ".txt";
                    dataLoader = new WWW(Platform.getWWWLocalPrefix() + dataName);
                    windowRect.width = GUI_DELTA_X * 4 + GUI_WIDTH * 3;
                    windowRect.height = GUI_DELTA_Y * 2 + GUI_HEIGHT;
                    windowRect.x = Render.getHalfWidth() - windowRect.width / 2;
                    windowRect.y = Render.getHalfHeight() - windowRect.height / 2;
                    state = E_STATE.POST_OPEN;
                }
                else
                {
                    resetState();
                }
            }
        }
        else if (state == E_STATE.POST_OPEN)
        {
            // Waits until both requests have finished or failed.
            if ((levelLoader.isDone || levelLoader.error != null) && (dataLoader.isDone || dataLoader.error != null))
            {

                // Since && binds tighter than ||, a load counts as failed when the request
                // errored, or when the returned text contains both "404" and "ot found".
                if (levelLoader.error != null || System.Text.Encoding.ASCII.GetString(levelLoader.bytes).LastIndexOf("404") >= 0 &&
                    System.Text.Encoding.ASCII.GetString(levelLoader.bytes).LastIndexOf("ot found") >= 0)
                {
                    addMessage("Error open level file");
                }
                else
                {
                    // The new level is built from the bytes, named after the file in the URL, and
                    // replaces the scene's level; a missing data file only adds a message and
                    // keeps the new level.
                    level = new CLevel(scene, Path.GetFileName(levelLoader.url), levelLoader.bytes);
                    scene.newLevel(level);
                    if (dataLoader.error != null || System.Text.Encoding.ASCII.GetString(dataLoader.bytes).LastIndexOf("404") >= 0 &&
                        System.Text.Encoding.ASCII.GetString(dataLoader.bytes).LastIndexOf("ot found") >= 0)
                    {
                        addMessage("Level data file not found");
                    }
                    else
                    {
                        level.loadData(dataLoader.bytes);
                    }
                }
                // If a message was added, this resetState keeps the state at MESSAGE; in both
                // cases the camera is re-centred on the new level.
                resetState();
                MainCamera.setPosite2(Render.getHalfWidth(), Render.getHalfHeight());
            }
        }
        else if (state == E_STATE.POST_SAVE)
        {
            // After a save, the companion data file is read back into the current level; a failure
            // only adds a message.
            if (dataLoader.isDone || dataLoader.error != null)
            {
                if (dataLoader.error != null || System.Text.Encoding.ASCII.GetString(dataLoader.bytes).LastIndexOf("404") >= 0 &&
                    System.Text.Encoding.ASCII.GetString(dataLoader.bytes).LastIndexOf("ot found") >= 0)
                {
                    addMessage("Level data file not found");
                }
                else
                {
                    level.loadData(dataLoader.bytes);
                }
                resetState();
            }
        }
        else if (state == E_STATE.OPEN_PARAMS)
        {
            // Params are parsed with Ini.parseEx and pushed into DB; only a request error is
            // checked here, not the "404" body text used for level files.
            if (dataLoader.isDone || dataLoader.error != null)
            {
                if (dataLoader.error != null)
                {
                    addMessage("Params file not found");
                }
                else
                {
                    DB.updateData(Ini.parseEx(dataLoader.bytes));
                }
                resetState();
            }
        }
    }

    public void addMessage(string err)
    {
        // resetState right after queueing switches straight to the message window and drops any
        // selection, dialog or loader in progress.
        msgs.AddLast(err);
        resetState();
    }

    public bool isLevelPaused()
    {
        // The level is treated as paused whenever the editor is visible.
        return !hideEnabled;
    }

    public bool isHided()
    {
        return hideEnabled;
    }


    // private functions
    private void selectParty(IParty party)
    {
        // resetState runs first so the previous overlay and dialog are released; the argument is
        // already held, so the field being cleared does not matter. The current object and touch
        // positions become the drag origin, and towers get a range overlay at their position.
        resetState();
        state = E_STATE.SELECTED;
        selectedParty = party;
        selectedPosite = selectedParty.getPosite2();
        selectedTouchPosite = Fwk.getTouch().getPosite2();
        if (selectedParty.getType() == E_PARTY.TOWER)
        {
            radius = new CGuiRadius(level, null);
            radius.make(((CTower)selectedParty).getRadius(), true);
            radius.setPosite2(((CTower)selectedParty).getPosite2());
        }
    }

    private void resetState()
    {
        // Central transition used before every state change: it clears everything tied to the
        // previous state and leaves MESSAGE, sized three buttons wide, when messages are queued,
        // or NONE otherwise.
        if (selectedParty != null)
        {
            selectedParty = null;
        }
        if (fileDialog != null)
        {
            fileDialog.release();
            fileDialog = null;
        }
        if (radius != null)
        {
            radius.release(); 
            radius = null;
        }
        levelLoader = null;
        dataLoader = null;
        if (msgs.Count > 0)
        {
            state = E_STATE.MESSAGE;
            windowRect.width = GUI_DELTA_X * 4 + GUI_WIDTH * 3;
            windowRect.height = GUI_DELTA_Y * 3 + GUI_HEIGHT * 2;
            windowRect.x = Render.getHalfWidth() - windowRect.width / 2;
            windowRect.y = Render.getHalfHeight() - windowRect.height / 2;
        }
        else
        {
            state = E_STATE.NONE;
        }
    }

    private bool checkWindowOut()
    {
        // Returns true only for a click or right click, after winBlock has run out, that lands
        // outside windowRect. The touch Y is flipped with Render.getHeight() so it can be compared
        // in GUI coordinates, where Y grows downward.
        if (Fwk.getTouch().isDown() || Input.GetKeyDown(KeyCode.Mouse1))
        {
            if (winBlock <= 0)
            {
                if (Fwk.getTouch().getPosite2().x >= windowRect.x &&
                    Fwk.getTouch().getPosite2().x <= windowRect.x + windowRect.width &&
                    Render.getHeight() - Fwk.getTouch().getPosite2().y >= windowRect.y && 
                    Render.getHeight() - Fwk.getTouch().getPosite2().y <= windowRect.y + windowRect.height)
                {
                    return false;
                }
                return true;
            }
        }
        return false;
    }


    // private функции для отображения окон
    private void windowOpenUrl(int winId)
    {
        // On OK, ".lvl" is added when the file part has no extension, and the data URL swaps the
        // extension for ".txt", for example "levels/a" loads "levels/a.lvl" and "levels/a.txt".
        // resetState runs first because it would clear the loaders, and url keeps the ".txt" form
        // afterwards.
        float posiX = GUI_DELTA_X;
        float posiY = GUI_DELTA_Y;

        url = GUI.TextField(new Rect(posiX, posiY, GUI_WIDTH * 3 + GUI_DELTA_X * 2, GUI_HEIGHT), url);

        posiY += GUI_HEIGHT + GUI_DELTA_Y;
        posiX += GUI_WIDTH + GUI_DELTA_X;

        if (GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "OK"))
        {
            resetState();
            if (Path.GetFileName(url).LastIndexOf('.') < 0)
            {
                url += ".lvl";
            }
            levelLoader = new WWW(url);
            url = url.Substring(0, url.LastIndexOf('.')) + ".txt";
            dataLoader = new WWW(url);
            windowRect.width = GUI_DELTA_X * 4 + GUI_WIDTH * 3;
            windowRect.height = GUI_DELTA_Y * 2 + GUI_HEIGHT;
            windowRect.x = Render.getHalfWidth() - windowRect.width / 2;
            windowRect.y = Render.getHalfHeight() - windowRect.height / 2;
            state = E_STATE.POST_OPEN;
        }
    }

    private void windowPostOpen(int winId)
    {
        // Only shows a label; the window is closed by the POST_OPEN branch of onUpdate when both
        // loads end.
        float posiX = GUI_DELTA_X;
        float posiY = GUI_DELTA_Y;

        GUI.Label(new Rect(posiX, posiY, GUI_WIDTH * 3 + GUI_DELTA_X * 2, GUI_HEIGHT), "Loading...");

        posiY += GUI_HEIGHT + GUI_DELTA_Y;
        posiX += GUI_WIDTH + GUI_DELTA_X;
    }

    private void windowMessage(int winId)
    {
        // Shows the oldest queued message; OK removes it, and the window stays open until the
        // queue is empty.
        float posiX = GUI_DELTA_X;
        float posiY = GUI_DELTA_Y;
        
        GUI.Label(new Rect(posiX, posiY, GUI_WIDTH * 3 + GUI_DELTA_X * 2, GUI_HEIGHT), msgs.First.Value);

        posiY += GUI_HEIGHT + GUI_DELTA_Y;
        posiX += GUI_WIDTH + GUI_DELTA_X;

        if (GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "OK"))
        {
            msgs.RemoveFirst();
            if (msgs.Count <= 0)
            {
                resetState();
            }
        }
    }

    private void windowSelectedMenu(int winId)
    {
        // Buttons are stacked in one column; Flip appears only for CGridParty subclasses and
        // pushes the other buttons down one row.
        float posiX = GUI_DELTA_X;
        float posiY = GUI_DELTA_Y;

        if (selectedParty != null && selectedParty.GetType().IsSubclassOf(typeof(CGridParty)))
        {
            // отображаем flip кнопку
            if (GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "Flip"))
            {
                ((IGridParty)selectedParty).flip();
            }
            posiY += GUI_DELTA_Y + GUI_HEIGHT;
        }

        // отображаем clone кнопку
        if (GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "Clone"))
        {
            // The clone is built from the same type and data name, offset by a quarter hex length
            // in X and -1 in Y, and activated. It is selected only if no message is pending, and
            // without selectParty, so no range overlay or drag origin is set.
            Vector2 posite = selectedParty.getPosite2();
            
            IParty newParty = (IParty)System.Activator.CreateInstance(selectedParty.GetType(), level, selectedParty.getDataName());

            newParty.setPosite2(posite + new Vector2(0 + level.getGrid().getHexLength() / 4, -1));
            newParty.activate();
            resetState();
            if (state == E_STATE.NONE)
            {
                selectedParty = newParty;
                state = E_STATE.SELECTED;
            }
        }
        posiY += GUI_DELTA_Y + GUI_HEIGHT;

        // отображаем delete кнопку
        if (GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "Delete"))
        {
            // The selected object is released and the selection cleared.
            selectedParty.release();
            resetState();
        }
    }

    private void windowSetData(int winId)
    {
        // OK rebuilds the current level with a new map offset: the offsets are converted to world
        // units, the level is saved to memory, and a new CLevel is built from that stream. Level
        // data is carried over only when the level has a name, and any parse or build error
        // becomes a message.
        float posiX = GUI_DELTA_X;
        float posiY = GUI_DELTA_Y;

        GUI.Label(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "Map delta X");
        posiY += GUI_HEIGHT;
        levelForm.deltaX = GUI.TextField(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), levelForm.deltaX);

        posiY = GUI_DELTA_Y;
        posiX += GUI_DELTA_X + GUI_WIDTH;

        GUI.Label(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "Map delta Y");
        posiY += GUI_HEIGHT;
        levelForm.deltaY = GUI.TextField(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), levelForm.deltaY);

        posiY += GUI_DELTA_Y + GUI_HEIGHT;

        if (GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "OK"))
        {
            resetState();
            try
            {
                Vector2 deltas = new Vector2(float.Parse(levelForm.deltaX), float.Parse(levelForm.deltaY));
                deltas = MainCamera.fromScreenCoords(level.getPlainGraphics(), deltas);

                MemoryStream stream = new MemoryStream();
                scene.getLevel().saveToStream(stream, true);
                // The stream must be rewound after saving, or the new level would start reading at
                // its end.
                stream.Position = 0;
                string name = level.getName();
                CLevelData data = level.getData();

                level = new CLevel(scene, name, stream, deltas);
                scene.newLevel(level);

                if (!string.IsNullOrEmpty(name))
                {
                    level.setData(data);
                }
            }
            catch
            {
                addMessage("Error in delta data");
            }
        }
    }

    private void windowNew(int winId)
    {
        // OK parses the grid size and offsets. Centring sets the offset to half of the leftover
        // space, for example a world height of 10, hex height 1 and 4 rows gives (10 − 4) / 2 = 3;
        // X centring uses the same hex height. The new level is named "unknown", and resetState
        // runs after success or failure, keeping MESSAGE when an error was queued.
        float posiX = GUI_DELTA_X;
        float posiY = GUI_DELTA_Y;

        GUI.Label(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "Count by X");
        posiY += GUI_HEIGHT;
        levelForm.sizeX = GUI.TextField(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), levelForm.sizeX);

        posiY += GUI_HEIGHT + GUI_DELTA_Y;

        GUI.Label(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "Count by Y");
        posiY += GUI_HEIGHT;
        levelForm.sizeY = GUI.TextField(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), levelForm.sizeY);


        posiY = GUI_DELTA_Y;
        posiX += GUI_DELTA_X + GUI_WIDTH;

        GUI.Label(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "Delta X");
        posiY += GUI_HEIGHT;
        levelForm.deltaX = GUI.TextField(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), levelForm.deltaX);

        posiY += GUI_HEIGHT + GUI_DELTA_Y;

        GUI.Label(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "Delta Y");
        posiY += GUI_HEIGHT;
        levelForm.deltaY = GUI.TextField(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), levelForm.deltaY);


        posiY = GUI_DELTA_Y;
        posiX += GUI_DELTA_X + GUI_WIDTH;

        GUI.Label(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "Centrate by X");
        posiY += GUI_HEIGHT;
        if (GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), levelForm.centrateX.ToString()))
        {
            levelForm.centrateX = !levelForm.centrateX;
        }

        posiY += GUI_HEIGHT + GUI_DELTA_Y;

        GUI.Label(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "Centrate by Y");
        posiY += GUI_HEIGHT;
        if (GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), levelForm.centrateY.ToString()))
        {
            levelForm.centrateY = !levelForm.centrateY;
        }


        posiY = GUI_DELTA_Y;
        posiX += GUI_DELTA_X + GUI_WIDTH;

        GUI.Label(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "Simmetric");
        posiY += GUI_HEIGHT;
        if (GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), levelForm.simmetric.ToString()))
        {
            levelForm.simmetric = !levelForm.simmetric;
        }

        posiY += GUI_HEIGHT * 2 + GUI_DELTA_Y;

        if (GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), "OK"))
        {
            try
            {
                SHex size = new SHex(int.Parse(levelForm.sizeX), int.Parse(levelForm.sizeY));

                Vector2 deltas = new Vector2(float.Parse(levelForm.deltaX), float.Parse(levelForm.deltaY));
                deltas = MainCamera.fromScreenCoords(level.getPlainGraphics(), deltas);

                if (levelForm.centrateY)
                {
                    Vector3 pos = MainCamera.fromScreenCoords(level.getPlainGraphics(), new Vector2(0, Render.getHeight()));
                    deltas.y = (pos.y - CHexes.calcHexHeight(DB.getHexLength()) * size.y) / 2;
                }
                if (levelForm.centrateX)
                {
                    Vector3 pos = MainCamera.fromScreenCoords(level.getPlainGraphics(), new Vector2(Render.getWidth(), 0));
                    deltas.x = (pos.x - CHexes.calcHexHeight(DB.getHexLength()) * size.x) / 2;
                }
                level = new CLevel(scene, "unknown", size, deltas, levelForm.simmetric);
                scene.newLevel(level);
                MainCamera.setPosite2(Render.getHalfWidth(), Render.getHalfHeight());
            }
            catch
            {
                addMessage("Error in level data");
            }
            resetState();
        }
    }

    private void windowCreating(int winId)
    {
        // Draws the palette as a grid. A click snaps the stored click point when snapping is on,
        // creates the object there, selects it, then activates it and restarts moves, so the state
        // goes straight from CREATING to SELECTED.
        float posiX = GUI_DELTA_X;
        float posiY = GUI_DELTA_Y;

        LinkedListNode<SCreate> create = creates.First;
        int index = 0;
        while (create != null)
        {
            if (GUI.Button(new Rect(posiX, posiY, GUI_WIDTH, GUI_HEIGHT), create.Value.name))
            {
                if (centrateEnabled)
                {
                    selectedPosite = level.getGrid().fromHex(level.getGrid().toHex(selectedPosite));
                }
                Vector2 posite = selectedPosite;
                selectedParty = (IParty)System.Activator.CreateInstance(create.Value.type, level, create.Value.dataName);
                selectedParty.setPosite2(posite);
                selectParty(selectedParty);
                selectedParty.activate();
                level.restartMoves();
            }
            // Wraps to a new row after every fourth button, when (index + 1) is a multiple of
            // CREATES_PER_WIDTH.
            if ((index + 1) % CREATES_PER_WIDTH == 0)
            {
                posiX = GUI_DELTA_X;
                posiY += GUI_DELTA_Y + GUI_HEIGHT;
            }
            else
            {
                posiX += GUI_DELTA_X + GUI_WIDTH;
            }
            create = create.Next;
            index++;
        }
    }
}
