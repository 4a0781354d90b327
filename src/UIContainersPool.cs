/*
 * Shows an open-ended run of pages with three reused containers: prev, current and next, side by
 * side in a grid. SharpScroll steps between them. Once the move ends, the container that fell off
 * one end is moved to the other end and the three references rotate, so the current container is
 * centered again. The Scroll event then lets the owner refill the containers. Awake builds the
 * containers and sets up SharpScroll; InitializeContainers fills them and, after a short delay,
 * rebuilds the pages and centers the current one. _isScrolling keeps rotations from overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIContainersPool : MonoBehaviour
{
    [SerializeField] private UIContainer containerPrefab;
    [SerializeField] private SharpScroll sharpScroll;
    [SerializeField] private UIGrid containersGrid;
    [SerializeField] private UICenterOnChild centerOnChild;
    [SerializeField] private UIScrollView scrollView;
    [SerializeField] private UIFastSpringPanel fastSpringPanel;

    /// <summary>
    /// Last direction reported by SharpScroll; it decides which way ChangeContainersPosition
    /// rotates.
    /// </summary>
    private SharpScroll.ScrollDirection _scrollDirection;
    private bool _isScrolling;

    /// <summary>
    /// True until the first InitializePages run, so the grid there is repositioned only once.
    /// </summary>
    private bool _isFirstInitializedContainers;

    private readonly int _containersCount = 3;
    protected UIContainer _prevContainer;
    protected UIContainer _currentContainer;
    protected UIContainer _nextContainer;

    public event Action<SharpScroll.ScrollDirection> Scroll;
    /// <summary>
    /// Read from the prefab, not from a live container.
    /// </summary>
    public int ItemsPerContainer
    {
        get { return containerPrefab.ItemsPerContainer; }
    }

    private void Awake()
    {
        CreateContainers();
        _isFirstInitializedContainers = true;
    }

    protected void OnEnable()
    {
        sharpScroll.OnScrollAction += OnSharpScrollScroll;
    }

    protected void OnDisable()
    {
        // Assigning null clears every subscriber of these delegates, and any pending rotation is
        // dropped.
        sharpScroll.OnScrollAction = null;
        scrollView.onStoppedMoving = null;
        centerOnChild.onFinished = null;
        _isScrolling = false;
    }

    /// <summary>
    /// Removing the handler before adding it keeps a single subscription when several steps arrive
    /// before the scroll view stops.
    /// </summary>
    private void OnSharpScrollScroll(SharpScroll.ScrollDirection direction)
    {
        if (!_isScrolling)
        {
            scrollView.onStoppedMoving -= ChangeContainersPosition;
            scrollView.onStoppedMoving += ChangeContainersPosition;
        }

        _scrollDirection = direction;
    }

    private void CreateContainers()
    {
        // The three containers are created in grid order prev, current, next.
        _prevContainer = containersGrid.gameObject.AddChild(containerPrefab);
        _currentContainer = containersGrid.gameObject.AddChild(containerPrefab);
        _nextContainer = containersGrid.gameObject.AddChild(containerPrefab);

        _prevContainer.name = "1";
        _currentContainer.name = "2";
        _nextContainer.name = "3";

        SetUpSharpScroll();
    }

    /// <summary>
    /// An empty list hides the matching container. Pages are rebuilt only when the component is
    /// active and enabled, so a call while it is disabled fills the containers without recentering.
    /// </summary>
    public void InitializeContainers(List<UIContainerInitData> prev, List<UIContainerInitData> current,
        List<UIContainerInitData> next)
    {
        InitializeContainer(_prevContainer, prev);
        InitializeContainer(_currentContainer, current);
        InitializeContainer(_nextContainer, next);
        
        if (isActiveAndEnabled)
        {
            StartCoroutine(InitializePages());
        }
    }

    private IEnumerator InitializePages()
    {
        // Waits 0.15 seconds of scaled time. UpdatePages then reads the children's active states
        // as they are at that moment.
        yield return new WaitForSeconds(0.15f);
        
        if (_isFirstInitializedContainers)
        {
            containersGrid.Reposition();
            _isFirstInitializedContainers = false;
        }
        
        sharpScroll.UpdatePages();
        centerOnChild.CenterOn(_currentContainer.transform);
    }

    private void InitializeContainer(UIContainer container, List<UIContainerInitData> data)
    {
        // An empty list deactivates the container instead of initializing it.
        if (data.Count == 0)
        {
            NGUITools.SetActive(container.gameObject, false);
            return;
        }

        NGUITools.SetActive(container.gameObject, true);
        container.Initialize(data);

        // Always reposition on current container
        if (_currentContainer == container)
        {
            // Only the current container is expected to carry a UIGrid, and only its grid is
            // enabled and repositioned here.
            var grid = container.GetComponent<UIGrid>();
            grid.enabled = true;
            grid.Reposition();
        }
        
    }

    /// <summary>
    /// Ignored while a rotation is in progress. _isScrolling is set before ScrollManual, so
    /// OnSharpScrollScroll records the direction but does not hook onStoppedMoving. The rotation is
    /// therefore started only by the onFinished of the CenterOn that follows.
    /// </summary>
    public void ScrollPool(SharpScroll.ScrollDirection direction)
    {
        if (_isScrolling) return;
        _isScrolling = true;
        sharpScroll.ScrollManual(direction);
        centerOnChild.onFinished += OnScrollPool;

        if (sharpScroll.ActiveNode != null)
        {
            centerOnChild.CenterOn(sharpScroll.ActiveNode.Value);
        }  
    }

    private void OnScrollPool()
    {
        // Clearing onFinished entirely makes the rotation run once per manual step.
        centerOnChild.onFinished = null;
        ChangeContainersPosition();
    }

    /// <summary>
    /// The grid is laid out and the scroll is reset and recentered before SharpScroll reads the
    /// children and subscribes. Only after that is the middle container centered.
    /// </summary>
    private void SetUpSharpScroll()
    {
        containersGrid.Reposition();
        scrollView.ResetPosition();
        centerOnChild.Recenter();

        sharpScroll.UpdatePages();
        sharpScroll.InitializeScroll();
        centerOnChild.CenterOn(_currentContainer.transform);
    }

    /// <summary>
    /// Both triggers are detached so that no new step can start a second rotation, and
    /// OnScrollAction is reattached at the end. Example with Next: order A, B, C (prev, current,
    /// next). A moves to the last sibling, giving B, C, A, and the references become prev B,
    /// current C, next A.
    /// </summary>
    private void ChangeContainersPosition()
    {
        _isScrolling = true;
        scrollView.onStoppedMoving = null;
        sharpScroll.OnScrollAction = null;
        // Center-on-child is disabled while the references rotate and is re-enabled before
        // recentering.
        centerOnChild.enabled = false;

        var previousCurrentContainer = _currentContainer;
        if (_scrollDirection == SharpScroll.ScrollDirection.Next)
        {
            _prevContainer.transform.SetAsLastSibling();
            _currentContainer = _nextContainer;
            _nextContainer = _prevContainer;
            _prevContainer = previousCurrentContainer;
        }
        else
        {
            _nextContainer.transform.SetAsFirstSibling();
            _currentContainer = _prevContainer;
            _prevContainer = _nextContainer;
            _nextContainer = previousCurrentContainer;
        }

        // All three containers are reactivated, including any hidden by an empty list, before
        // Scroll lets the owner refill them.
        ActivateContainers();
        Scroll?.Invoke(_scrollDirection);
        sharpScroll.OnScrollAction += OnSharpScrollScroll;
        _isScrolling = false;
        centerOnChild.enabled = true;
        // Repositioning puts the moved container in its new slot. The fast spring then jumps
        // straight to the centered position, so the swap does not show as motion.
        containersGrid.Reposition();
        centerOnChild.CenterOn(_currentContainer.transform);
        fastSpringPanel.MoveSpringPanelImmediately();
    }

    private void ActivateContainers()
    {
        NGUITools.SetActive(_prevContainer.gameObject, true);
        NGUITools.SetActive(_currentContainer.gameObject, true);
        NGUITools.SetActive(_nextContainer.gameObject, true);
    }
}
