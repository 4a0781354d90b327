/*
 * Window controller that builds the animal and friend data each time it opens and feeds it to the
 * view page by page. OpenWindow reads an optional highlighted animal Sid, creates fresh parsers
 * from the current game models, then parses both lists into repositories. A coroutine waits one
 * frame, sets the view up on the right page and selects either the highlighted animal or the first
 * one. Afterwards the view asks for pages through events, and each request is answered with the
 * previous, current and next page.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameDataModel;
using UnityEngine;

public class CreateAnimalWindowController : Window
{
    [SerializeField] private GameObject _mainWindowObject;
    [SerializeField] private CreateAnimalWindowView view;
    [SerializeField] private UIGrid uiGrid;

    /// <summary>
    /// To show specyfic windows item;
    /// </summary>
    [SerializeField] private int _highlightSid;

    private CreateAnimalWindowAnimalDataParser _animalParser;
    private CreateAnimalWindowAnimalRepository _animalRepository;

    private CreateAnimalWindowFriendsDataParser _friendsParser;
    private CreateAnimalWindowFriendsRepository _friendsRepository;

    #region Subs

    private void OnEnable()
    {
        view.AnimalGridPageRequired += UpdateAnimalGridData;
        view.FriendsPanelPageRequired += UpdateFriendsPanelData;
    }

    private void OnDisable()
    {
        view.AnimalGridPageRequired -= UpdateAnimalGridData;
        view.FriendsPanelPageRequired -= UpdateFriendsPanelData;

        // Clearing the highlight here means the next open without a highlight parameter starts at
        // page 0 with the first animal selected.
        _highlightSid = 0;
    }

    #endregion

    private void InjectParsersDependencies()
    {
        AnimalDataCollection dependentAnimalData = GameData.GetModel<AnimalDataModel>()._animalData;
        StorageDataModel dependentStorage = GameData.GetModel<StorageDataModel>();

        _animalParser = new CreateAnimalWindowAnimalDataParser(dependentAnimalData, dependentStorage);

        var dependentFriendsData = FriendsManager.instance.inGameFacebookFriends;
        var dependentSavingService = CreateAnimalWindowFriendsSaveService.Instance;

        _friendsParser = new CreateAnimalWindowFriendsDataParser( dependentFriendsData, dependentSavingService );
    }

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        // The key is read under the exact name "highlisgtItemSid"; its value is parsed from its
        // string form, so a non-numeric value throws.
        if (contentParams != null && contentParams.ContainsKey("highlisgtItemSid"))
        {
            _highlightSid = int.Parse(contentParams["highlisgtItemSid"].ToString());
        }

        // contentParams is not forwarded to the base window.
        base.OpenWindow(id);

        // Parsers must exist before Initialize uses them, and are rebuilt on each open so they see
        // the current models and friends.
        InjectParsersDependencies();
        Initialize();

        ScaleAnimation(_mainWindowObject);
    }

    private void Initialize()
    {
        List<AnimalDTO> animalData = _animalParser.ParseAnimalData();
        _animalRepository = new CreateAnimalWindowAnimalRepository(animalData);

        List<FriendDTO> friendsData = _friendsParser.ParseFriendData();
        // A blank FriendDTO is appended after the parsed friends, so it always takes the last slot
        // and counts toward the friend page count.
        friendsData.Add(new FriendDTO());
        _friendsRepository = new CreateAnimalWindowFriendsRepository(friendsData);

        StartCoroutine(ViewInitCoro());
    }

    private IEnumerator ViewInitCoro()
    {
        yield return new WaitForEndOfFrame(); // necessary for animation    

        if (_highlightSid == 0)
        {
            view.Initialize(0,
                            _animalRepository.GetPagesCount(view.ItemsPerAnimalGridPage),
                            _friendsRepository.GetPagesCount(view.ItemsPerFriendsPanelPage));
            view.ChooseAnimal(_animalRepository.GetFirstItemSid());
        }
        else
        {
            // The view starts on the page that contains the highlighted Sid; an unknown Sid lands
            // on page 0.
            int targetPage = _animalRepository.GetItemPage(_highlightSid, view.ItemsPerAnimalGridPage);

            view.Initialize(targetPage,
                            _animalRepository.GetPagesCount(view.ItemsPerAnimalGridPage),
                            _friendsRepository.GetPagesCount(view.ItemsPerFriendsPanelPage));

            view.ChooseAnimal(_highlightSid);
            view.HiglightAninmalItem(_highlightSid);
        }

        // The grid is enabled only after the view has been initialized with its first pages.
        uiGrid.enabled = true;
    }

    #region View Updates

    private void UpdateAnimalGridData(int page)
    {
        // Slots 0, 1 and 2 hold the previous, current and next pages; at either end the missing
        // neighbour is an empty list.
        var updatedData = new List<UIContainerInitData> [3];
        
        updatedData[0] = _animalRepository.GetItems(page - 1, view.ItemsPerAnimalGridPage)
                                          .Cast<UIContainerInitData>()
                                          .ToList();
        
        updatedData[1] = _animalRepository.GetItems(page, view.ItemsPerAnimalGridPage)
                                          .Cast<UIContainerInitData>()
                                          .ToList();
        
        updatedData[2] = _animalRepository.GetItems(page + 1, view.ItemsPerAnimalGridPage)
                                          .Cast<UIContainerInitData>()
                                          .ToList();
        
        view.InitializeAnimalGrid(updatedData);
    }

    private void UpdateFriendsPanelData(int page)
    {
        // Same three-page layout as the animal grid, using the friends repository and its own page
        // size.
        var updatedData = new List<UIContainerInitData>[3];

        updatedData[0] = _friendsRepository.GetItems(page - 1, view.ItemsPerFriendsPanelPage)
            .Cast<UIContainerInitData>()
            .ToList();

        updatedData[1] = _friendsRepository.GetItems(page, view.ItemsPerFriendsPanelPage)
            .Cast<UIContainerInitData>()
            .ToList();

        updatedData[2] = _friendsRepository.GetItems(page + 1, view.ItemsPerFriendsPanelPage)
            .Cast<UIContainerInitData>()
            .ToList();

        view.InitializeFriendsPanel(updatedData);
    }

    #endregion

}
