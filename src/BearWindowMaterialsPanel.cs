/*
 * Shows a materials popup next to a selected bear target and pages through a pooled grid of
 * material containers. Open deselects the previous target, moves the panel to a position
 * component, orients its anchor arrow and shows the grid; Close deselects and hides it. Paging
 * lives in _currentPage and _totalPagesCount: the pool's Scroll event, heard only while enabled,
 * moves the page, SetPage clamps it, and CheckArrows hides whichever arrow would leave the range.
 * BearMaterialsPanelInfo pairs a panel with the position component used to open it.
 */
using System.Collections.Generic;
using UnityEngine;
using static SharpScroll;

public class BearMaterialsPanelInfo
{
        public BearWindowMaterialsPanel Panel;
        public MaterialsPanelPositionComponent GlobalPositionComponent;

        public BearMaterialsPanelInfo(BearWindowMaterialsPanel panel, MaterialsPanelPositionComponent globalPositionComponent)
        {
            Panel = panel;
            GlobalPositionComponent = globalPositionComponent;
        }
}

public class BearWindowMaterialsPanel : MonoBehaviour
{
        [SerializeField]
        private UIContainersPoolHighlightable materialsPool;

        [SerializeField]
        private GameObject materialGrid;

        [SerializeField]
        private GameObject NextArrow;

        [SerializeField]
        private GameObject PreviousArrow;

        [SerializeField] private UISprite AnchorSprite;

        /// <summary>
        /// Target last passed to Open. It is deselected when another target opens or the panel
        /// closes, so at most one target stays highlighted.
        /// </summary>
        private IPanelTargetItem _lastPanelTargetItem;

        private int _currentPage;
        private int _totalPagesCount;

        public int ItemsPerContainer { get { return materialsPool.ItemsPerContainer; } }
        public int CurrentPage { get { return _currentPage; } }

        #region Lifecycle

        /// <summary>
        /// Scroll is only heard while enabled, so scrolls made while the panel is disabled do not
        /// move the page.
        /// </summary>
        void OnEnable()
        {
            materialsPool.Scroll += UpdateCurrentPage;
        }

        void OnDisable()
        {
            materialsPool.Scroll -= UpdateCurrentPage;
        }

        #endregion

        #region View API

        public void Open(IPanelTargetItem targetItem, MaterialsPanelPositionComponent mainPositionComponent, Vector3 anchorPosition)
        {
           
            if (_lastPanelTargetItem != null)
            {
                _lastPanelTargetItem.ClearSelect();
            }

            _lastPanelTargetItem = targetItem;
            _lastPanelTargetItem.SetSelect();

            // The panel takes the component's world position first; the anchor is then adjusted
            // relative to the panel.
            transform.position = mainPositionComponent.transform.position;

            var spritePosition = AnchorSprite.transform.localPosition;
          
            // FlippedAnchor picks the arrow orientation and its vertical offset, 95 when not
            // flipped and -85 when flipped.
            if (!mainPositionComponent.FlippedAnchor)
            {
                AnchorSprite.flip = UIBasicSprite.Flip.Nothing;
                // поправка для наклона вниз панели с ресурсами
                spritePosition.y = 95f;
            }
            else
            {
                AnchorSprite.flip = UIBasicSprite.Flip.Both;
                // поправка для наклона вверх панели с ресурсами
                spritePosition.y = -85f;
            }

            AnchorSprite.transform.localPosition = spritePosition;

            // выставление по горизонтали
            var newPosition = AnchorSprite.transform.position;
            newPosition.x = anchorPosition.x;
            AnchorSprite.transform.position = newPosition;

            NGUITools.SetActive(gameObject, true);
            SetVisibilityMaterialsGrid(true);
        }

        public void Close()
        {
            if (_lastPanelTargetItem != null)
            {
                _lastPanelTargetItem.ClearSelect();
            }

            NGUITools.SetActive(gameObject, false);
        }

        /// <summary>
        /// Sets the page count and refreshes the arrows for the current page without resetting it.
        /// </summary>
        public void Initialize(int totalPagesCount)
        {
            _totalPagesCount = totalPagesCount;
            CheckArrows(_currentPage);
        }

        public void SetVisibilityMaterialsGrid(bool isVisible)
        {
            NGUITools.SetActive(materialGrid, isVisible);
        }

        public bool IsMaterialGridActive()
        {
            return materialGrid.activeInHierarchy;
        }

        public void NextClick()
        {
            materialsPool.ScrollPool(ScrollDirection.Next); 
        }

        public void PreviousClick()
        {
            materialsPool.ScrollPool(ScrollDirection.Previous);
        }

        public void TurnOffMaterialGrid()
        {
            NGUITools.SetActive(materialGrid, false);
            _currentPage = 0;
        }

        #endregion

        #region Util

        /// <summary>
        /// The field is stepped before SetPage clamps it. With 3 pages, Next on page 2 steps to 3
        /// and is clamped back to 2.
        /// </summary>
        private void UpdateCurrentPage(ScrollDirection direction)
        {
            if (direction == ScrollDirection.Next)
            {
                SetPage(++_currentPage);
            }
            else
            {
                SetPage(--_currentPage);
            }
        }

        public void SetPage(int page)
        {
            // The upper clamp is the last page index, so the page stays within the page count.
            _currentPage = Mathf.Clamp(page, 0, Mathf.Max(0, _totalPagesCount - 1));
            CheckArrows(_currentPage);
        }

        /// <summary>
        /// With 3 pages, page 0 hides only Previous, page 2 hides only Next, and page 1 shows both.
        /// </summary>
        private void CheckArrows(int currentPage)
        {
            var isFirstPage = currentPage == 0;
            var isLastPage = (currentPage == _totalPagesCount - 1);

            NGUITools.SetActive(PreviousArrow, !isFirstPage);
            NGUITools.SetActive(NextArrow, !isLastPage);
        }

        public void HighlightItem(int materialSid)
        {
            materialsPool.HighlightItem(materialSid);
        }

        /// <summary>
        /// The array needs at least three lists, which are handed to the pool in index order 0, 1,
        /// 2.
        /// </summary>
        public void InitializePool(List<UIContainerInitData>[] data)
        {
            materialsPool.InitializeContainers(data[0], data[1], data[2]);
        }

        #endregion
}

public class MaterialsPanelPositionComponent : MonoBehaviour
{
    public bool FlippedAnchor;
}
