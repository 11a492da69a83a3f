/*
 * Runs the slot inventory. Additem stores each picked-up item as a prefab reference in the first
 * free slot. Update toggles the canvas with Tab or Square, moves the cursor between slots with
 * WASD or the pad axes, and uses E or Circle to open a use/don't-use panel. Using Item2 or Item3
 * where the Shikai flags allow it activates a pedestal through ObjectSet, and filling two
 * pedestals loads the next scene. The open flag is shared: Item writes it, PMove reads it, and
 * Update copies it to the camera's AnyOpen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ItemList : MonoBehaviour
{
	private GameObject Slot;

	public GameObject[] slot;

	/// <summary>
	/// Number of usable slots; Start, MoveNow and Additem expect slot, sloti, items and sl to hold
	/// at least this many entries.
	/// </summary>
	public int kazu;

	/// <summary>
	/// Cursor object that MoveNow reparents under the selected slot.
	/// </summary>
	public GameObject now;

	private RectTransform rt;

	private Vector3 vec;

	private GameObject hand;

	/// <summary>
	/// Prefab stored in each slot, compared against prefabs[0..2] to pick the description; null
	/// means the slot is empty.
	/// </summary>
	public GameObject[] items;

	public Image[] sloti;

	public Sprite toumei;

	/// <summary>
	/// Occupancy flag for each slot; Additem fills the first false one, and ObjectSet and
	/// ObjectHaitchi clear it again.
	/// </summary>
	public bool[] sl;

	private bool change;

	private bool first;

	public float num;

	public Canvas inventory;

	public bool open;

	public bool read;

	private int currentIndex;

	public int nowIndex;

	/// <summary>
	/// Slots per row, used as the step for up and down moves.
	/// </summary>
	public int columns;

	public GameObject panelObject;

	public GameObject tsukau;

	public GameObject tsukawanai;

	public GameObject sentaku;

	/// <summary>
	/// Panel position for each slot index, read by ShowPanelAtSlot.
	/// </summary>
	public Vector2[] vector2s;

	/// <summary>
	/// Which option the choice marker is on: true for use, false for don't use.
	/// </summary>
	private bool tukaeru;

	/// <summary>
	/// True while the use/don't-use panel is shown; navigation then moves the choice marker instead
	/// of the slot cursor.
	/// </summary>
	private bool choicing;

	/// <summary>
	/// Set on the first pickup of each kind, so the intro popup appears only once per kind.
	/// </summary>
	private bool item1;

	private bool item2;

	private bool item3;

	public GameObject getpanel;

	public GameObject item1bunsyo;

	public GameObject item2bunsyo;

	public GameObject item3bunsyo;

	public GameObject hatsugetUI;

	public bool CanUse;

	public List<GameObject> prefabs;

	private GameObject prefab;

	public Kogen kogen;

	public Shikai shikai;

	public static ItemList instance;

	public GameObject daiza1;

	public GameObject daiza2;

	/// <summary>
	/// Number of pedestals filled so far; reaching 2 starts the scene change.
	/// </summary>
	public int count;

	public GameObject hintpanel;

	public GameObject hintbunsyp;

	public Text hintText;

	/// <summary>
	/// True while the can't-use hint is shown; E and Circle are ignored until Tsukaenaiyo clears
	/// it.
	/// </summary>
	public bool NowHint;

	public GameObject daizatable;

	public List<string> names = new List<string>();

	public string nextSceneName = "kagegame";

	private bool dpadRightPressed;

	private bool dpadLeftPressed;

	private bool dpadUpPressed;

	private bool dpadDownPressed;

	/// <summary>
	/// Pad axis values from the previous frame, used to react only when an axis crosses 0.5 rather
	/// than on every frame it is held.
	/// </summary>
	private float prevDpadHorizontal;

	private float prevDpadVertical;

	public Player_camera CameraScript;

	public GameObject ADXManager;

	/// <summary>
	/// Binds slot i to the object at Slot/slot{i+1}/Image (for example, i = 0 gives
	/// Slot/slot1/Image), then hides the inventory canvas and puts the cursor on slot 0.
	/// </summary>
	private void Start()
	{
		instance = this;
		Slot = GameObject.Find("Slot");
		hand = GameObject.Find("hand");
		for (int i = 0; i < kazu; i++)
		{
			slot[i] = GameObject.Find("Slot/slot" + (i + 1) + "/Image");
			sloti[i] = slot[i].GetComponent<Image>();
		}
		rt = now.GetComponent<RectTransform>();
		vec = rt.anchoredPosition;
		num = 1f;
		change = false;
		first = false;
		open = false;
		read = false;
		inventory.enabled = false;
		rt = now.GetComponent<RectTransform>();
		nowIndex = 0;
		rt.anchoredPosition = slot[nowIndex].GetComponent<RectTransform>().anchoredPosition;
		daiza1.SetActive(value: false);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Tab) || Input.GetButtonDown("Square button"))
		{
			// Opening needs no Shikai explanation on screen and nothing else reported open by the
			// camera; closing is always allowed, because open short-circuits the test.
			if ((!shikai.setsumei && !CameraScript.AnyOpen) || open)
			{
				if (!open)
				{
					ADXManager.GetComponent<S_ADXplayer>().ADX_InventoryOpen();
				}
				else
				{
					ADXManager.GetComponent<S_ADXplayer>().ADX_InventoryUI_Back();
				}
				open = !open;
				CameraScript.AnyOpen = open;
				inventory.enabled = open;
				Debug.Log("できた？");
				getpanel.SetActive(inventory.enabled);
				// All three descriptions are hidden first so at most one is active; the one
				// matching the current slot's prefab is then shown.
				if (item1bunsyo.activeSelf)
				{
					item1bunsyo.SetActive(value: false);
				}
				if (item2bunsyo.activeSelf)
				{
					item2bunsyo.SetActive(value: false);
				}
				if (item3bunsyo.activeSelf)
				{
					item3bunsyo.SetActive(value: false);
				}
				if (open && sloti[nowIndex] != null)
				{
					getpanel.gameObject.transform.GetChild(0).GetComponent<Image>().sprite = sloti[nowIndex].sprite;
					if (items[nowIndex] == prefabs[0])
					{
						item1bunsyo.SetActive(value: true);
					}
					else if (items[nowIndex] == prefabs[1])
					{
						item2bunsyo.SetActive(value: true);
					}
					else if (items[nowIndex] == prefabs[2])
					{
						item3bunsyo.SetActive(value: true);
					}
				}
			}
		}
		// Nothing below runs while the inventory is closed.
		if (!open)
		{
			return;
		}
		float num = Input.GetAxisRaw("Axis 6");
		float num2 = Input.GetAxisRaw("Axis 7");
		if (!choicing)
		{
			if (Input.GetKeyDown(KeyCode.D))
			{
				MoveNow(1);
			}
			else if (Input.GetKeyDown(KeyCode.A))
			{
				MoveNow(-1);
			}
			else if (Input.GetKeyDown(KeyCode.W))
			{
				MoveNow(-columns);
			}
			else if (Input.GetKeyDown(KeyCode.S))
			{
				MoveNow(columns);
			}
			// A move fires only on the frame the axis crosses 0.5. For example, previous 0 and
			// current 1 moves, but on the next frame previous 1 and current 1 does not. A positive
			// Axis 6 moves -1, a negative one +1, and a negative Axis 7 moves up a row.
			if (prevDpadHorizontal <= 0.5f && num > 0.5f)
			{
				MoveNow(-1);
			}
			else if (prevDpadHorizontal >= -0.5f && num < -0.5f)
			{
				MoveNow(1);
			}
			else if (prevDpadVertical >= -0.5f && num2 < -0.5f)
			{
				MoveNow(-columns);
			}
			else if (prevDpadVertical <= 0.5f && num2 > 0.5f)
			{
				MoveNow(columns);
			}
			prevDpadHorizontal = num;
			prevDpadVertical = num2;
			// The pressed flags reset once the axis returns near centre; the choice branch below
			// reacts to the pad only while its flag is false.
			if (Mathf.Abs(num) < 0.5f)
			{
				dpadRightPressed = false;
				dpadLeftPressed = false;
			}
			if (Mathf.Abs(num2) < 0.5f)
			{
				dpadUpPressed = false;
				dpadDownPressed = false;
			}
		}
		else if (Input.GetKeyDown(KeyCode.W) || (num2 < -0.5f && !dpadUpPressed))
		{
			// With the use panel shown, up puts the marker on the use option and down puts it on
			// don't use; the slot cursor stays where it is.
			RectTransform component = sentaku.GetComponent<RectTransform>();
			RectTransform component2 = tsukau.GetComponent<RectTransform>();
			component.anchoredPosition = component2.anchoredPosition;
			tukaeru = true;
		}
		else if (Input.GetKeyDown(KeyCode.S) || (num2 > 0.5f && !dpadDownPressed))
		{
			RectTransform component3 = sentaku.GetComponent<RectTransform>();
			RectTransform component4 = tsukawanai.GetComponent<RectTransform>();
			component3.anchoredPosition = component4.anchoredPosition;
			tukaeru = false;
		}
		if (!Input.GetKeyDown(KeyCode.E) && !Input.GetButtonDown("Circle button"))
		{
			return;
		}
		// While a hint is showing, confirm presses are ignored until Tsukaenaiyo clears NowHint.
		if (NowHint)
		{
			return;
		}
		// Because items hold prefabs, the match is on the prefab name. Item2 needs shikai.GoKage
		// and is placed on daiza1, and Item3 needs shikai.itemsetch and is placed on daiza2.
		// Anything else plays the miss sound and shows the hint.
		if (choicing && tukaeru)
		{
			panelObject.SetActive(value: false);
			choicing = false;
			Debug.Log("これか？");
			if (items[nowIndex] != null && items[nowIndex].name.Contains("Item2"))
			{
				if (shikai.GoKage)
				{
					ADXManager.GetComponent<S_ADXplayer>().ADX_UseSuccess();
					getpanel.SetActive(value: false);
					item2bunsyo.SetActive(value: false);
					ObjectSet(daiza1);
					Debug.Log("item2haitchi");
				}
				else
				{
					ADXManager.GetComponent<S_ADXplayer>().ADX_UseMiss();
					NowHint = true;
					StartCoroutine(Tsukaenaiyo());
				}
			}
			else if (items[nowIndex] != null && items[nowIndex].name.Contains("Item3"))
			{
				if (shikai.itemsetch)
				{
					ADXManager.GetComponent<S_ADXplayer>().ADX_UseSuccess();
					getpanel.SetActive(value: false);
					item3bunsyo.SetActive(value: false);
					ObjectSet(daiza2);
					Debug.Log("item3haitchi");
				}
				else
				{
					ADXManager.GetComponent<S_ADXplayer>().ADX_UseMiss();
					Debug.Log("Miss");
					NowHint = true;
					StartCoroutine(Tsukaenaiyo());
				}
			}
			else
			{
				ADXManager.GetComponent<S_ADXplayer>().ADX_UseMiss();
				Debug.Log("Miss");
				NowHint = true;
				StartCoroutine(Tsukaenaiyo());
			}
		}
		else if (!choicing)
		{
			// With no panel shown, confirm toggles the use panel and places it at the current
			// slot's position.
			ADXManager.GetComponent<S_ADXplayer>().ADX_InventoryUI_Back();
			panelObject.SetActive(!panelObject.activeSelf);
			Debug.Log("それか？");
			choicing = panelObject.activeSelf;
			if (panelObject.activeSelf)
			{
				ShowPanelAtSlot(nowIndex);
			}
		}
		else if (!tukaeru)
		{
			// Confirming don't use closes the panel and moves the marker back to use, so the next
			// panel opens on use.
			ADXManager.GetComponent<S_ADXplayer>().ADX_InventoryUI_Decide();
			RectTransform component5 = sentaku.GetComponent<RectTransform>();
			RectTransform component6 = tsukau.GetComponent<RectTransform>();
			component5.anchoredPosition = component6.anchoredPosition;
			tukaeru = true;
			panelObject.SetActive(value: false);
			choicing = false;
			Debug.Log("どれだ？");
		}
	}

	private void kaijo()
	{
		change = false;
	}

	/// <summary>
	/// Records the item name and maps the object name to a prefab: Item1 to prefabs[0], kogen to
	/// [1], KariObject to [2]. Any other name keeps the prefab from the previous call. It shows the
	/// intro popup on the first pickup of each kind, or plays the pickup sound otherwise.
	/// </summary>
	public void Additem(Item item, GameObject gobj, Sprite image)
	{
		names.Add(item.iname);
		if (gobj.name.Contains("Item1"))
		{
			if (!item1)
			{
				item1 = true;
				StartCoroutine(ItemHatsuGet(getpanel, image, item1bunsyo));
			}
			else
			{
				ADXManager.GetComponent<S_ADXplayer>().ADX_GetItem();
			}
			prefab = prefabs[0];
		}
		else if (gobj.name.Contains("kogen"))
		{
			if (!item2)
			{
				item2 = true;
				StartCoroutine(ItemHatsuGet(getpanel, image, item2bunsyo));
			}
			else
			{
				ADXManager.GetComponent<S_ADXplayer>().ADX_GetItem();
			}
			prefab = prefabs[1];
		}
		else if (gobj.name.Contains("KariObject"))
		{
			if (!item3)
			{
				item3 = true;
				StartCoroutine(ItemHatsuGet(getpanel, image, item3bunsyo));
			}
			else
			{
				ADXManager.GetComponent<S_ADXplayer>().ADX_GetItem();
			}
			prefab = prefabs[2];
		}
		// If every slot is occupied, nothing is stored and the world object is left as it is.
		for (int i = 0; i < kazu; i++)
		{
			if (!sl[i])
			{
				sl[i] = true;
				items[i] = prefab;
				if (!gobj.name.Contains("kogen"))
				{
					if (!first)
					{
						gobj.SetActive(false);
						first = true;
					}
					else
					{
						gobj.SetActive(false);
					}
				}
				else
				{
					// A kogen object is hidden by disabling its renderer, collider and first child
					// rather than deactivated, so the object itself stays active.
					gobj.GetComponent<MeshRenderer>().enabled = false;
					gobj.GetComponent<SphereCollider>().enabled = false;
					gobj.transform.GetChild(0).gameObject.SetActive(value: false);
				}
				sloti[i].sprite = item.Image;
				break;
			}
		}
	}

	public bool IsInventoryOpen()
	{
		return inventory.enabled;
	}

	/// <summary>
	/// Moves the cursor to a slot's anchored position without changing nowIndex; index must be
	/// within the slot array.
	/// </summary>
	public void OnSlotHover(int index)
	{
		rt.anchoredPosition = slot[index].GetComponent<RectTransform>().anchoredPosition;
	}

	/// <summary>
	/// Tracks its own currentIndex, separate from nowIndex. Horizontal steps that would change row
	/// are rejected: with columns 3, index 2 plus 1 gives 3, which is row 1 instead of row 0, so
	/// the cursor stays put. Vertical steps are bounded only by kazu.
	/// </summary>
	private void MoveCursor(int offset)
	{
		int num = currentIndex + offset;
		if (num >= 0 && num < kazu)
		{
			if (Mathf.Abs(offset) == 1)
			{
				int num2 = currentIndex / columns;
				int num3 = num / columns;
				if (num2 != num3)
				{
					return;
				}
			}
			currentIndex = num;
			RectTransform component = slot[currentIndex].GetComponent<RectTransform>();
			RectTransform component2 = now.GetComponent<RectTransform>();
			component2.anchoredPosition = component.anchoredPosition;
			Debug.Log(string.Format("Now moved to index {0}, anchoredPosition: {1}", currentIndex, component2.anchoredPosition));
			Debug.Log(string.Format("Now moved to index {0}, position: {1}", currentIndex, rt.anchoredPosition));
		}
	}

	/// <summary>
	/// Clamps the target to 0..kazu-1 (for example, kazu 6, index 5 and step 3 give 8, which
	/// becomes 5), updates the description panel, then reparents the cursor under the slot with a
	/// zero offset. Left and right steps carry on into the next or previous row.
	/// </summary>
	private void MoveNow(int dir)
	{
		ADXManager.GetComponent<S_ADXplayer>().ADX_InventoryUI_Move();
		int num = nowIndex + dir;
		if (num < 0)
		{
			num = 0;
		}
		if (num > kazu - 1)
		{
			num = kazu - 1;
		}
		Itemsetsumei(num);
		if (num >= 0 && num < kazu)
		{
			nowIndex = num;
			now.transform.SetParent(slot[nowIndex].transform, worldPositionStays: false);
			now.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		}
	}

	/// <summary>
	/// Takes the panel position from vector2s, so it needs an entry for each index below kazu.
	/// </summary>
	private void ShowPanelAtSlot(int index)
	{
		if (index >= 0 && index < kazu)
		{
			slot[index].GetComponent<RectTransform>();
			panelObject.GetComponent<RectTransform>().anchoredPosition = vector2s[index];
		}
	}

	/// <summary>
	/// Shows the first-pickup popup with the item's icon and description and sets shikai.setsumei,
	/// which stops Update from opening the inventory. After a click or Circle it hides everything,
	/// and for the kogen popup it also calls kogen.KogenGets.
	/// </summary>
	private IEnumerator ItemHatsuGet(GameObject panel, Sprite Icon, GameObject bunsyo)
	{
		// Yielding here means the input loop starts checking in a later frame, not the frame the
		// coroutine started in.
		yield return new WaitForSeconds(0f);
		ADXManager.GetComponent<S_ADXplayer>().ADX_GetItem_first();
		panel.SetActive(value: true);
		Image img = panel.gameObject.transform.GetChild(0).GetComponent<Image>();
		img.sprite = Icon;
		bunsyo.SetActive(value: true);
		read = true;
		shikai.setsumei = true;
		while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
		{
			yield return null;
		}
		panel.SetActive(value: false);
		img.sprite = null;
		bunsyo.SetActive(value: false);
		read = false;
		shikai.setsumei = false;
		if (bunsyo == item2bunsyo)
		{
			kogen.KogenGets();
		}
	}

	/// <summary>
	/// Hides every description, then shows the info panel with slot next's sprite and the matching
	/// description. Since sloti holds Image components, an emptied slot still passes the check and
	/// shows the toumei sprite with no description.
	/// </summary>
	public void Itemsetsumei(int next)
	{
		getpanel.SetActive(value: false);
		if (item1bunsyo.activeSelf)
		{
			item1bunsyo.SetActive(value: false);
		}
		if (item2bunsyo.activeSelf)
		{
			item2bunsyo.SetActive(value: false);
		}
		if (item3bunsyo.activeSelf)
		{
			item3bunsyo.SetActive(value: false);
		}
		if (sloti[next] != null)
		{
			getpanel.SetActive(value: true);
			getpanel.gameObject.transform.GetChild(0).GetComponent<Image>().sprite = sloti[next].sprite;
			if (items[next] == prefabs[0])
			{
				item1bunsyo.SetActive(value: true);
			}
			else if (items[next] == prefabs[1])
			{
				item2bunsyo.SetActive(value: true);
			}
			else if (items[next] == prefabs[2])
			{
				item3bunsyo.SetActive(value: true);
			}
		}
	}

	/// <summary>
	/// Spawns the current slot's prefab at a random spot and empties the slot; integer Random.Range
	/// excludes its upper bound, so x and z are whole numbers from -3 to 2.
	/// </summary>
	public void ObjectHaitchi()
	{
		float x = UnityEngine.Random.Range(-3, 3);
		float z = UnityEngine.Random.Range(-3, 3);
		UnityEngine.Object.Instantiate(items[nowIndex], new Vector3(x, 1f, z), Quaternion.identity).SetActive(value: true);
		sloti[nowIndex].sprite = toumei;
		items[nowIndex] = null;
		sl[nowIndex] = false;
	}

	/// <summary>
	/// Warns for each null entry across the whole items array, not only the first kazu; Unity's
	/// equality also treats destroyed objects as null.
	/// </summary>
	public void ObjectSetchi()
	{
		for (int i = 0; i < items.Length; i++)
		{
			if (!(items[i] != null))
			{
				Debug.LogWarning(string.Format("items[{0}] は null または破棄されています。", i));
			}
		}
	}

	/// <summary>
	/// Activates the pedestal, empties the current slot, disables the table's collider and clears
	/// GoKage; the second call, such as after placing both Item2 and Item3, starts StartKage.
	/// </summary>
	public void ObjectSet(GameObject obj)
	{
		obj.SetActive(value: true);
		sloti[nowIndex].sprite = toumei;
		items[nowIndex] = null;
		sl[nowIndex] = false;
		count++;
		daizatable.GetComponent<CapsuleCollider>().enabled = false;
		shikai.GoKage = false;
		if (count == 2)
		{
			Debug.Log("kokokaraIdou");
			StartCoroutine(StartKage());
		}
	}

	/// <summary>
	/// Closes the inventory, waits one second, then loads nextSceneName, which is kagegame unless
	/// it is set in the Inspector.
	/// </summary>
	private IEnumerator StartKage()
	{
		open = false;
		inventory.enabled = false;
		yield return new WaitForSeconds(1f);
		shikai.setsumei = false;
		SceneManager.LoadScene(nextSceneName);
	}

	/// <summary>
	/// Shows the hint for at least one second before a click or Circle can dismiss it, so the press
	/// that triggered it cannot also close it; clearing NowHint lets Update handle confirm again.
	/// </summary>
	private IEnumerator Tsukaenaiyo()
	{
		hintpanel.SetActive(value: true);
		hintbunsyp.SetActive(value: true);
		hintText.text = "ここでは使えないようだ";
		yield return new WaitForSeconds(1f);
		while (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Circle button"))
		{
			yield return null;
		}
		hintpanel.SetActive(value: false);
		hintbunsyp.SetActive(value: false);
		NowHint = false;
	}
}
