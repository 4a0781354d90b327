/*
 * Shows in-game Facebook friends in pages of eight with page buttons and arrows. Initialization
 * filters the friend list, builds one container per page, adds a numbered button for each page
 * after the first, pads the last page with blank items and sets up paging. Every navigation path
 * sets openPage, highlights the matching button and shows or hides the arrows: the arrow steps,
 * ScrollTo and UpdatePageNumber, which derives the page from the scroll position. allButtons,
 * containersTransform and openPage must stay index-aligned. CloseWindow clears the lists and the
 * created objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CallFriendsWindow : Window
{
    public GameObject friendContainer;
    public GameObject friendItem;
    public GameObject pageButtonPrefab;
    public GameObject pageButtonGrid;
    public UICenterOnChild center;
    public GameObject nextButton;
    public GameObject prevButton;
    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public UILabel buttonLabel;
    public SharpScroll sharpScroll;
    public int openPage = 0;
    public PaginatorScroll paginatorScr;
    public GameObject leftPagArrow;
    public GameObject rightPagArrow;

    /// <summary>
    /// Highlighted page button. It starts as pageButtonPrefab, which serves as the button for page
    /// 1.
    /// </summary>
    private GameObject currentPageButton;
    /// <summary>
    /// Page buttons in page order, so allButtons[i] belongs to page i.
    /// </summary>
    private List<GameObject> allButtons;

    private List<Transform> containersTransform;
    private int containersCount;
	private List<string> friendsIds;

    private List<GameObject> emptyFriends;

    /// <summary>
    /// Page width in local units, used by UpdatePageNumber to turn a scroll x into a page index.
    /// </summary>
    private float containerStepX = 560;
    /// <summary>
    /// True until InitScroll has run once; later Initialization calls update the scroll directly.
    /// </summary>
    private bool firstTime = true;

    /// <summary>
    /// Items placed in the current container; it is reset per page, so after the loop it holds the
    /// last page's count.
    /// </summary>
    private int fullPrefs = 0;

    private string fbRequestTitle;
    private string fbRequestMessage;

    public void Initialization(string text, string title, string message)
    {
		friendsIds = new List<string>();

		Dictionary<string, InGameFriendData> temp = new Dictionary<string, InGameFriendData>();

		Dictionary<string, InGameFriendData> friends = FriendsManager.instance.inGameFacebookFriends;

		foreach (KeyValuePair<string,InGameFriendData> p in friends)
		{
			// Only friends with a non-empty uid other than "1" are kept.
			if(!string.IsNullOrEmpty(p.Value.uid) && !p.Value.uid.Equals("1"))
				temp.Add(p.Key,p.Value);
		}

        emptyFriends = new List<GameObject>();
        // The scroll panel's position and clip offset are reset so a reopened window starts at the
        // first page.
        grid.transform.parent.gameObject.transform.localPosition = new Vector3(0f, -162f, 0f);
        grid.GetComponentInParent<UIPanel>().clipOffset = new Vector2(0, 0f);
        grid.GetComponent<UIGrid>().Reposition();

        allButtons = new List<GameObject>();
        containersTransform = new List<Transform>();

        openPage = 0;

        titleLabel.text = Lang.localeDictionary["flash:1382952380197"];
        buttonLabel.text = Lang.localeDictionary["flash:1395846352679"];
        descriptionLabel.text = text;

        fbRequestTitle = title;
        fbRequestMessage = message;

        // The prefab instance goes first so allButtons indices match page indices.
        allButtons.Add(pageButtonPrefab);

        int prefsCount = temp.Count;
		IEnumerator<string> keyEnum = temp.Keys.GetEnumerator ();

        // containersCount is the page count rounded up, with a minimum of 1. For example, 17
        // friends give 17/8 = 2 plus 1 for the remainder, so 3 pages; 16 give 2; 0 gives 1.
        if (prefsCount != 0)
        {
            containersCount = prefsCount / 8;
        }
        if (prefsCount % 8 > 0)
        {
            containersCount ++;
        }
        else if (prefsCount == 0)
        {
            containersCount = 1;
        }

        GameObject container = null;

		// j counts friends across all pages and is never reset, so each page continues where the
		// last one stopped; keyEnum advances in step with it.
		for (int i = 0, j = 0; i < containersCount; i++)
        {
            container = NGUITools.AddChild(grid, friendContainer);
            containersTransform.Add(container.transform);
            objectsToClear.Add(container);

            // The first page reuses pageButtonPrefab. Each later page gets a new button named and
            // labelled with its 1-based number, which UpdateButtonColor parses back.
            if (i > 0)
            {
                GameObject actionButton = NGUITools.AddChild(pageButtonGrid, pageButtonPrefab);
                actionButton.name = (i + 1).ToString();
                actionButton.GetComponentInChildren<UILabel>().text = (i + 1).ToString();
                // Unselected style is white at scale 0.5; the selected style is the tan colour at
                // 0.6.
                actionButton.GetComponentInChildren<UISprite>().color = new Color32(255, 255, 255, 255);
                actionButton.GetComponentInChildren<UISprite>().transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                objectsToClear.Add(actionButton);
                allButtons.Add(actionButton);
            }

            int itemCount = prefsCount;
            fullPrefs = 0;

            for (int k = 0; k < 8 && j < prefsCount; k++,j++)
            {                
                if (fullPrefs < itemCount)
                {
					keyEnum.MoveNext();
					string key = keyEnum.Current;

					// The for-step still advances k and j, so a key equal to "1" uses up a slot
					// without creating an item.
					if(key == "1")
						continue;

                    GameObject item = NGUITools.AddChild(container, friendItem);
					friendsIds.Add (key);
					item.GetComponent<CallFriendItem>().Initialization(key, temp[key], fbRequestTitle, fbRequestMessage);
                    fullPrefs++;
                }
            }

            container.GetComponent<UIGrid>().Reposition();
        }

        // Fills the last container with empty items up to 8 slots. This counts on fullPrefs being
        // the last page's fill.
        while (fullPrefs < 8)
        {
            // These blank items never get Initialization. For example, 11 friends leave 3 on page
            // 2, so 5 blanks are added.
            GameObject item = NGUITools.AddChild(container, friendItem);
            emptyFriends.Add(item);
            fullPrefs ++;
        }

        currentPageButton = pageButtonPrefab;
        pageButtonGrid.GetComponent<UIGrid>().Reposition();
        pageButtonPrefab.GetComponentInChildren<UISprite>().color = new Color32(183, 163, 123, 255);
        pageButtonPrefab.GetComponentInChildren<UISprite>().transform.localScale = new Vector3(0.6f, 0.6f, 1f);

        grid.GetComponent<UIGrid>().Reposition();

        // With a single page the scroll view is disabled so it cannot be dragged.
        if (containersTransform.Count == 1)
        {
            grid.GetComponentInParent<UIScrollView>().enabled = false;
        }
        else
        {
            grid.GetComponentInParent<UIScrollView>().enabled = true;
        }

		if (firstTime) {
			
			// Invoke calls the method by name, so the string must match InitScroll.
			Invoke("InitScroll", 0.01f);
		
		} else {

			sharpScroll.UpdatePages ();
			sharpScroll.SetToDefault (-1);
		}

        paginatorScr.Initialization(allButtons);

        if (containersCount == 1)
        {
            NGUITools.SetActive(nextButton, false);
            NGUITools.SetActive(prevButton, false);
        }
    }

    /// <summary>
    /// Clearing firstTime makes later Initialization calls skip the delayed setup.
    /// </summary>
    private void InitScroll()
    {
        firstTime = false;
        sharpScroll.InitializeScroll();   
        sharpScroll.UpdatePages();
        sharpScroll.SetToDefault(-1);
    }

    /// <summary>
    /// The page moves only if another page exists. The previous arrow is always shown, and the next
    /// arrow hides on the last page.
    /// </summary>
    public void ScrollNextStep()
    {
		SoundManager.Instance.PlaySingle("ArrowClick");
        if (openPage + 1 < containersTransform.Count)
        {
            ScrollTo(openPage + 1);
        }

        NGUITools.SetActive(prevButton, true);

        if (openPage == containersTransform.Count - 1)
        {
            NGUITools.SetActive(nextButton, false);
        }

        if (containersCount == 1)
        {
            NGUITools.SetActive(nextButton, false);
            NGUITools.SetActive(prevButton, false);
        }
    }

    public void ScrollPrevStep()
    {
		SoundManager.Instance.PlaySingle("ArrowClick");
        if (openPage - 1 >= 0)
        {
            ScrollTo(openPage - 1);
        }

        NGUITools.SetActive(nextButton, true);

        if (openPage == 0)
        {
            NGUITools.SetActive(prevButton, false);
        }

        if (containersCount == 1)
        {
            NGUITools.SetActive(nextButton, false);
            NGUITools.SetActive(prevButton, false);
        }
    }

    /// <summary>
    /// There is no bounds check; pageNumber must be a valid index into both containersTransform and
    /// allButtons.
    /// </summary>
    public void ScrollTo(int pageNumber)
    {
        openPage = pageNumber;
        UpdateButtonColor(openPage);
        center.CenterOn(containersTransform[openPage]);
    }

    public void UpdatePageNumber(float containerXPosition)
    {
        // The cast truncates toward zero. For example, x = -1200 gives -2.14, then -2, then page
        // 2; x = -1119 still gives page 1.
        openPage = Mathf.Abs((int)(containerXPosition / containerStepX));

        UpdateButtonColor(openPage);

        if (openPage == 0)
        {
            NGUITools.SetActive(prevButton, false);
            NGUITools.SetActive(nextButton, true);
        }
        else
        {
            if (openPage == containersTransform.Count - 1)
            {
                NGUITools.SetActive(prevButton, true);
                NGUITools.SetActive(nextButton, false);
            }
            else
            {
                NGUITools.SetActive(prevButton, true);
                NGUITools.SetActive(nextButton, true);
            }
        }

        if (containersCount == 1)
        {
            NGUITools.SetActive(nextButton, false);
            NGUITools.SetActive(prevButton, false);
        }
    }

    /// <summary>
    /// Restores the old button to the unselected style, highlights allButtons[currentButton], then
    /// gives the paginator the page number parsed from that button's name. It returns early before
    /// the first Initialization, while no button exists.
    /// </summary>
    private void UpdateButtonColor (int currentButton)
    {
        if(currentPageButton == null)
            return;

        currentPageButton.GetComponentInChildren<UISprite>().color = new Color32(255, 255, 255, 255);
        currentPageButton.GetComponentInChildren<UISprite>().transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
        currentPageButton = allButtons[currentButton];
        currentPageButton.GetComponentInChildren<UISprite>().color = new Color32(183, 163, 123, 255);
        currentPageButton.GetComponentInChildren<UISprite>().transform.localScale = new Vector3(0.6f, 0.6f, 1f);

        paginatorScr.UpdateButtonScroll(int.Parse(currentPageButton.name));
    }

    public void CallAllFriends()
    {
		SoundManager.Instance.PlaySingle("Click");
        // The coroutine is started by its name string, so the name must match exactly.
        StartCoroutine("CallAllFriendCorroutine");
    }

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id);

        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));

        // contentParams must be non-null and hold "text", "title" and "message"; indexing a null
        // Hashtable throws.
        Initialization (contentParams["text"] as string, contentParams["title"] as string, contentParams["message"] as string);
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        
        allButtons.Clear();
        containersTransform.Clear();
        emptyFriends.Clear();
        ClearObjects();
        
        if (transform.localScale.x < 1)
        {
            transform.localScale = Vector3.one;
        }
    }
}
