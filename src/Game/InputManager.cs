/*
 * Polls touch input on each Update, turning the first touch into down, move and end flags,
 * converting its position into game-screen coordinates (mouseMoveX/Y) and scene coordinates
 * (mouseX/Y), copying both into G.game and moving the cursor rectangle. MouseEvent then routes the
 * event: open menus take it first, then in-game checks run in priority order over the top button,
 * inventory bar, heroes, labels, scene objects, doors and plain walking. Actions needing the
 * player to reach a cell are queued as a Message through AddWalkQueue; when no cell is returned
 * they run at once. CallUseEvent applies the same rule to using the selected object.
 */
using UnityEngine;

public class InputManager
{
	/// <summary>
	/// Scene-space position, converted through the current scene; equal to mouseMoveX/Y when there
	/// is no scene.
	/// </summary>
	public int mouseX = 0;
	public int mouseY = 0;
	/// <summary>
	/// Touch position in m_screenSize pixels with y growing downward.
	/// </summary>
	public int mouseMoveX = 0;
	public int mouseMoveY = 0;
	/// <summary>
	/// True while a touch is held; mouseTimerDelta keeps the G.game.m_time at which it began, and
	/// both return to their reset values on end, cancel or no touch.
	/// </summary>
	public bool mouselock  = false;
	public float   mouseTimerDelta = 0;
	/// <summary>
	/// Time of the last drag-scroll of the inventory, allowing at most one scroll per 0.5 seconds.
	/// </summary>
	public float timeScroll     = 0;
	/// <summary>
	/// Time the second finger was first seen; zero whenever fewer than two touches are down, so
	/// isTouchSecond fires once per two-finger press.
	/// </summary>
	public float timeSecondTouch = 0;


	public InputManager()
	{
	}

	public void Update()
	{
		bool isTouchDown   = false;
		bool isTouchMove   = false;
		bool isTouchSecond = false;
		bool isTouchEnded  = false;
		bool fakeAltAction = false;

		// Four or more simultaneous touches quit the game and skip all other handling.
		if (Input.touchCount >= 4)
		{
			G.game.QuitGame();
			return;
		}

		if (Input.touchCount > 1)
		{
			if (timeSecondTouch == 0.0f)
			{
				isTouchSecond = true;
				timeSecondTouch = G.game.m_time;
			}
		}
		else
		{
			timeSecondTouch = 0.0f;
		}

		if (Input.touchCount > 0)
		{
			Touch curTouch = Input.GetTouch(0);
			switch (curTouch.phase)
			{
				// An ended touch passes no flags to MouseEvent, which treats the all-false case as
				// a release; most taps therefore act on release rather than on touch down.
				case TouchPhase.Ended:
					isTouchEnded = true;
					mouselock = false;
					mouseTimerDelta = 0.0f;
					break;
				case TouchPhase.Began:
				case TouchPhase.Stationary:
				case TouchPhase.Moved:
					// Stationary touches set no flag, so a finger held still produces no
					// MouseEvent call.
					if (curTouch.phase == TouchPhase.Began)
						isTouchDown = true;
					else if (curTouch.phase == TouchPhase.Moved)
						isTouchMove = true;
					if (!mouselock)
					{
						mouselock = true;
						mouseTimerDelta = G.game.m_time;
					}
					break;
				case TouchPhase.Canceled:
				default:
					mouselock = false;
					mouseTimerDelta = 0.0f;
					break;
			}
		}
		else
		{
			mouselock = false;
			mouseTimerDelta = 0.0f;
		}

		// Mouse pos is continuously updated
		Scene scene = G.game.GetScene();
		if (Input.touchCount > 0)
		{
			// x is taken relative to G.gameScreenRc and scaled to m_screenSize; y is flipped
			// because touch y grows upward. Example: gameScreenRc x 100, width 800 and
			// m_screenSize width 400 map touch x 500 to 200; with G.screenSize height 600 and
			// m_screenSize height 300, touch y 600 maps to 0.
			mouseMoveX = (int)((Input.GetTouch(0).position.x - G.gameScreenRc.x) / G.gameScreenRc.width * G.game.m_screenSize.width);
			mouseMoveY = G.game.m_screenSize.height - (int)(Input.GetTouch(0).position.y / G.screenSize.height * G.game.m_screenSize.height);
			if (scene != null)
			{
				mouseX = scene.ConvertX(scene.ToBgX(mouseMoveX));
				mouseY = scene.ConvertY(scene.ToBgY(mouseMoveY));
			}
			else
			{
				mouseX = mouseMoveX;
				mouseY = mouseMoveY;
			}
		}
		else // Set some bad values for mouse
		{
			// Far-off value so no rectangle test matches while nothing touches the screen.
			mouseMoveX = -65535;
			mouseMoveY = -65535;
			mouseX = mouseMoveX;
			mouseY = mouseMoveY;
		}

		G.game.m_mouseMoveX = mouseMoveX;
		G.game.m_mouseMoveY = mouseMoveY;
		G.game.m_mouseX = mouseX;
		G.game.m_mouseY = mouseY;

		// Centres the cursor rectangle, and the selected object's sprite, on the touch point.
		G.game.m_mouseRc.Set(mouseMoveX - G.game.m_cursorWidth / 2, mouseMoveY - G.game.m_cursorHeight / 2, G.game.m_cursorWidth, G.game.m_cursorHeight);

		if (G.game.m_selectedObj != null)
		{
			G.game.m_selectedObj.m_curSpriteRc.Set(mouseMoveX - G.game.m_cursorWidth / 2, mouseMoveY - G.game.m_cursorHeight / 2, G.game.m_cursorWidth, G.game.m_cursorHeight);

			if (G.game.m_selectedObj.m_curSpriteRcAlt != null)
				G.game.m_selectedObj.m_curSpriteRcAlt.Set(mouseMoveX - G.game.m_cursorWidth / 2, mouseMoveY - G.game.m_cursorHeight / 2, G.game.m_cursorWidth, G.game.m_cursorHeight);
		}

		if (isTouchEnded || isTouchDown || isTouchMove || isTouchSecond)
		{
			MouseEvent(isTouchDown, isTouchMove, isTouchSecond);
		}
		else if (fakeAltAction)
		{
			OnAltAction();
		}
	}

	void MouseEvent(bool isTouchDown, bool isTouchMove, bool isTouchSecond)
	{
		bool hasTouchAction = isTouchDown || isTouchMove || isTouchSecond;

		// Each branch returns after handling, so one touch triggers at most one action.
		if (G.game.m_engineLock)
			return;

		// Menus consume every event while visible and act only on release.
		if (G.game.menuYesNo.IsVisible())
		{
			if (!hasTouchAction && !G.game.IsPopupMenuAllowed())
				G.game.menuYesNo.OnClick();
			return;
		}

		if (G.game.menuInGame.IsVisible())
		{
			if (!hasTouchAction)
				G.game.menuInGame.OnEvent(mouseMoveX, mouseMoveY);
			return;
		}

		if (G.game.menuDialog.IsVisible())
		{
			if (!hasTouchAction)
				G.game.menuDialog.OnEvent(mouseMoveX, mouseMoveY);
			return;
		}

		if (!G.game.isInGame())
			return;

		Scene scene = G.game.GetScene();
		if (scene == null)
			return;
		Player player = G.game.GetPlayer();
		if (player == null || player.m_curScene == null)
			return;

		// A second finger toggles cursor visibility only while an object is selected.
		if (isTouchSecond)
		{
			if (G.game.m_selectedObj != null)
				G.game.m_cursorVisible = !G.game.m_cursorVisible;
			return;
		}

		// Top-strip button: a release toggles the cursor; dragging a selected object over it hides
		// the cursor.
		if (!G.game.m_wheelPressed && mouseMoveY < G.game.m_cursorHeight &&
			G.game.m_buttonRc[G.game.m_buttonRc.Length - 1].IsInside(mouseMoveX, mouseMoveY))
		{
			if (!hasTouchAction)
			{
				G.game.m_cursorVisible = !G.game.m_cursorVisible;
			}
			else if (isTouchMove && G.game.m_selectedObj != null)
			{
				G.game.m_cursorVisible = false;
			}
			return;
		}

		// Dragging a selected object onto the first or last visible inventory slot scrolls the
		// inventory one step, throttled by timeScroll.
		if (isTouchMove && G.game.m_selectedObj != null && mouseMoveY > G.game.m_screenSize.height - G.game.m_cursorHeight && G.game.m_cursorVisible && G.game.m_time - timeScroll > 0.5f)
		{
			if (G.game.m_buttonRc[0].IsInside(mouseMoveX, mouseMoveY))
			{
				player.m_inventoryOffsetX--;
				player.OnModifyOffsetInventory();
				timeScroll = G.game.m_time;
				return;
			}
			else if (G.game.m_buttonRc[G.game.m_nbVisibleTools + 1].IsInside(mouseMoveX, mouseMoveY))
			{
				player.m_inventoryOffsetX++;
				player.OnModifyOffsetInventory();
				timeScroll = G.game.m_time;
				return;
			}
		}

		// Any other drag only moves the cursor.
		if (isTouchMove)
			return;

		// Inventory bar. Moves and second touches returned earlier, so hasTouchAction here equals
		// isTouchDown: touching an item selects it when nothing is selected, and releasing on an
		// item while holding another uses one on the other with twice set.
		if (mouseMoveY > G.game.m_screenSize.height - G.game.m_cursorHeight && G.game.m_cursorVisible)
		{
			Obj obj = player.GetOfInventory(mouseMoveX, mouseMoveY);
			if (obj != null)
			{
				if (G.game.m_selectedObj == null)
				{
					G.game.m_selectedObj = obj;
					// A zero rectangle hides the selected sprite until the next Update repositions
					// it.
					G.game.m_selectedObj.m_curSpriteRc.Set(0, 0, 0, 0);
					if (G.game.m_selectedObj.m_curSpriteRcAlt != null)
						G.game.m_selectedObj.m_curSpriteRcAlt.Set(0, 0, 0, 0);
				}
				else if (!hasTouchAction)
				{
					CallUseEvent(player, G.game.m_selectedObj, obj, null, null, true, null);
				}
			}
			else if (!isTouchDown)
			{
				// Releasing on a hero switches player with no selection, otherwise uses the
				// selection on the hero's object. Button Length-2 clears the selection and opens
				// the in-game menu; buttons 0 and m_nbVisibleTools+1 scroll the inventory.
				Player target = G.game.GetHero(mouseMoveX, mouseMoveY);
				if (target != null)
				{
					if (G.game.m_selectedObj == null)
					{
						G.game.SetCurrentPlayer(target.m_ID);
					}
					else if (target.m_obj != null)
					{
						CallUseEvent(player, G.game.m_selectedObj, target.m_obj, null, null, false, null);
					}
				}
				else if (G.game.m_buttonRc[G.game.m_buttonRc.Length - 2].IsInside(mouseMoveX, mouseMoveY))
				{
					G.game.m_selectedObj = null;
					G.game.m_cursorVisible = false;
					G.game.menuInGame.Show(1, false, G.game.m_menuAnimated);
				}
				else if (G.game.m_buttonRc[0].IsInside(mouseMoveX, mouseMoveY))
				{
					G.game.m_selectedObj = null;
					player.m_inventoryOffsetX--;
					player.OnModifyOffsetInventory();
				}
				else if (G.game.m_buttonRc[G.game.m_nbVisibleTools + 1].IsInside(mouseMoveX, mouseMoveY))
				{
					G.game.m_selectedObj = null;
					player.m_inventoryOffsetX++;
					player.OnModifyOffsetInventory();
				}
			}
		}
		else if (!isTouchDown)
		{
			// Scene area, release only. Labels found with the true flag win over objects; labels
			// found with false are checked only after objects.
			G.game.m_cursorVisible = false;

			// Scene label
			SceneLabel label = scene.GetLabel(mouseX, mouseY, true);
			SceneObj obj = null;
			SubObj subObj = null;

			if (label == null)
			{
				// Scene obj
				obj = scene.GetObj(mouseX, mouseY, (G.game.m_selectedObj == null));
				if (obj != null)
				{
					subObj = scene.GetSubObj(obj, mouseX, mouseY);
					// Tapping the player's own scene object without a selection falls through to
					// the label checks.
					if (obj == player.m_curScene)
					{
						if (G.game.m_selectedObj != null)
						{
							CallUseEvent(player, G.game.m_selectedObj, obj.m_obj, obj, subObj, false, null);
							return;
						}
					}
					else
					{
						if (G.game.m_selectedObj == null)
						{
							// No cell means the object is entered now; otherwise the player walks
							// to destCell and the queued code-1 message runs on arrival, carrying
							// the cell's look script only when its block id is 0 or AllowExecBlock
							// permits it.
							SceneCell destCell = player.m_curScene.GetCellGlobal(obj.m_obj);
							if (destCell == null)
							{
								player.m_curScene.AbortGetCell(false);
								G.game.PlayerEnterInScene(obj.m_obj, subObj);
							}
							else
							{
								Message message = new Message();
								message.m_code = 1;
								message.m_curPlayer = player;
								message.m_curScene = obj;
								message.m_subObj = subObj;
								if (destCell.m_execBlockLookId == 0 || G.game.AllowExecBlock(destCell.m_execBlockLookId))
								{
									message.m_script = player.m_obj.GetScript(destCell.m_execBlockLookScript);
									message.m_scriptName = destCell.m_execBlockLookName;
								}
								message.m_messageId = -2;
								message.m_scriptExecMode = 1;
								player.m_curScene.AddWalkQueue(destCell.GetX(), destCell.GetY(), message, true);
							}
						}
						else
						{
							CallUseEvent(player, G.game.m_selectedObj, obj.m_obj, obj, subObj, false, null);
						}
						return;
					}
				}
			}

			if (label == null)
			{
				label = scene.GetLabel(mouseX, mouseY, false);
			}

			if (label != null)
			{
				if (G.game.m_selectedObj == null)
				{
					SceneCell destCell = player.m_curScene.GetCellGlobal(label);
					if (destCell == null)
					{
						player.m_curScene.AbortGetCell(false);
						scene.EnterLabel(label);
					}
					else
					{
						// Same walk-then-act pattern for labels, with code 5 and the cell's move
						// script.
						Message message = new Message();
						message.m_curPlayer = player;
						message.m_code = 5;
						message.m_label = label;
						if (destCell.m_execBlockMoveId == 0 || G.game.AllowExecBlock(destCell.m_execBlockMoveId))
						{
							message.m_script = player.m_obj.GetScript(destCell.m_execBlockMoveScript);
							message.m_scriptName = destCell.m_execBlockMoveName;
						}
						message.m_messageId = -2;
						message.m_scriptExecMode = 1;
						player.m_curScene.AddWalkQueue(destCell.GetX(), destCell.GetY(), message, true);
					}
				}
				else
				{
					CallUseEvent(player, G.game.m_selectedObj, null, null, null, false, label);
				}
				return;
			}

			// With a selection, tapping empty ground only drops it.
			if (G.game.m_selectedObj != null)
			{
				G.game.m_selectedObj = null;
				return;
			}

			SceneDoor door = scene.GetDoor(mouseX, mouseY);
			if (door != null)
			{
				SceneCell destCell = player.m_curScene.GetCellGlobal(door);
				if (destCell == null)
				{
					player.m_curScene.AbortGetCell(false);
					scene.UseDoor(door);
				}
				else
				{
					// Doors follow the same pattern with code 6 and the cell's use-door script.
					Message message = new Message();
					message.m_curPlayer = player;
					message.m_code = 6;
					message.m_door = door;
					if (destCell.m_execBlockUseDoorId == 0 || G.game.AllowExecBlock(destCell.m_execBlockUseDoorId))
					{
						message.m_script = player.m_obj.GetScript(destCell.m_execBlockUseDoorScript);
						message.m_scriptName = destCell.m_execBlockUseDoorName;
					}
					message.m_messageId = -2;
					message.m_scriptExecMode = 1;
					player.m_curScene.AddWalkQueue(destCell.GetX(), destCell.GetY(), message, true);
				}
			}
			else
			{
				scene.RemoveHighlightedZone();

				// Plain ground: converts to background coordinates and walks there with no
				// message.
				Point bgPos = new Point(mouseX, mouseY);
				scene.ToBgVector(ref bgPos);
				player.m_curScene.AddWalkQueue(bgPos.x, bgPos.y, null, true);
			}
		}
	}

	/// <summary>
	/// Closes a dialog that shows choices unless it is locked; otherwise, in game, toggles the
	/// cursor while m_wheelPressed is false.
	/// </summary>
	void OnAltAction()
	{
		if (G.game.menuDialog.IsVisible() && G.game.menuDialog.m_displayChoice)
		{
			if (!G.game.menuDialog.m_locked)
			{
				G.game.menuDialog.Quit();
			}
			return;
		}

		if (!G.game.isInGame())
			return;

		if (!G.game.m_wheelPressed)
			G.game.m_cursorVisible = !G.game.m_cursorVisible;
	}

	void CallUseEvent(Player player, Obj objCursor, Obj objTrg, SceneObj sceneObjTrg, SubObj subObjTrg, bool twice, SceneLabel labelTrg)
	{
		// The cell is looked up for the object target, or for the label when objTrg is null.
		SceneCell destCell = null;
		if (objTrg != null)
		{
			destCell = player.m_curScene.GetCell(objTrg, objCursor);
		}
		else
		{
			destCell = player.m_curScene.GetCell(labelTrg, objCursor);
		}

		// No cell: the use happens right away. The selection is cleared on both paths.
		if (destCell == null)
		{
			player.m_curScene.AbortGetCell(false);
			G.game.m_selectedObj = null;
			if (objTrg != null)
			{
				G.game.UseObject(objCursor, objTrg, subObjTrg, twice);
			}
			else
			{
				Scene scene = G.game.GetScene();
				if (scene != null)
				  scene.UseLabel(objCursor, labelTrg);
			}
			return;
		}

		Message message = new Message();
		// Code 3 for an object target and 4 for a label, each with the cell's matching use-object
		// or use-label script.
		message.m_code = (objTrg != null) ? 3 : 4;
		message.m_curPlayer = player;
		message.m_curScene = sceneObjTrg;
		message.m_subObj = subObjTrg;
		message.m_objA = objCursor;
		message.m_objB = objTrg;
		message.m_label = labelTrg;
		message.m_twice = twice;
		G.game.m_selectedObj = null;
		if (objTrg == null)
		{
			if (destCell.m_execBlockUseLabelId == 0 || G.game.AllowExecBlock(destCell.m_execBlockUseLabelId))
			{
				message.m_script = player.m_obj.GetScript(destCell.m_execBlockUseLabelScript);
				message.m_scriptName = destCell.m_execBlockUseLabelName;
			}
		}
		else
			if (destCell.m_execBlockUseObjId == 0 || G.game.AllowExecBlock(destCell.m_execBlockUseObjId))
				{
					message.m_script = player.m_obj.GetScript(destCell.m_execBlockUseObjScript);
					message.m_scriptName = destCell.m_execBlockUseObjName;
				}
		message.m_messageId = -2;
		message.m_scriptExecMode = 1;
		player.m_curScene.AddWalkQueue(destCell.GetX(), destCell.GetY(), message, true);
	}
}
