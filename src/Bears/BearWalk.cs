/*
 * Moves a bear unit on its island grid, using BearPathService for node search and paths and Walk
 * for the movement. Each move stores a callback and hooks Walk.FinishWalk to OnWalkStopped, so the
 * callback runs once when the walk ends. When no path is found, or a path to a point is too long,
 * the callback runs immediately instead.
 */
using System;
using System.Collections.Generic;
using CustomLogger;
using SettlersEngine;
using UnityEngine;

namespace Bears
{
    public class BearWalk
    {
        private Unit _unit;
        private Walk _walk;
        private Island _island;

        private BearPathService _bearPathService;

        /// <summary>
        /// Number of path attempts made by MoveToRandomPosition.
        /// </summary>
        private const int maxSearchCount = 2;
        
        private Action _moveCallback;
        
        public BearWalk(Unit unit, Walk walk, Island island)
        {
            _unit = unit;
            _walk = walk;
            _island = island;

            _bearPathService = BearPathService.Instance;
        }

        public void MoveToPoint(Vector2 targetPosition, int pathMaxLength, bool walkWithsack = false, Action callback = null)
        {
            // Any walk in progress is stopped before the new target is resolved.
            _walk.StopWalk();
            
            // Coordinates are truncated toward zero, so (3.7, 2.2) becomes (3, 2), and then moved
            // to the nearest free node.
            var targetPositionIntCoords = new Vector2Int((int)targetPosition.x, (int)targetPosition.y);
            var nodes = _unit.replace.unitIsland.grid;
            var freeTargetPosition = _bearPathService.FindNearestFreeGridNode(targetPositionIntCoords, nodes);
            
            var pathNodes = _bearPathService.GetPathToTargetZone(_unit.replace.positionInGrid, freeTargetPosition,
                _unit.replace.unitIsland.aStar, _unit.replace.unitIsland.grid);

            _moveCallback = callback;
            
            if(pathNodes == null)
            {
                OnWalkStopped();
                return;
            }

            // A path that is too long means a jump: with a limit of 15 and a 20-node path, the
            // parent transform moves straight to the target and the callback runs without any
            // walking. The grid position is set to the requested target, not to the free node
            // found above.
            if (pathNodes.Count > pathMaxLength)
            {
                Vector2 localTargetPosition = Island.ConvertToUnityDimention(targetPosition);
                _unit.transform.parent.localPosition = new Vector3(localTargetPosition.x, localTargetPosition.y, 0);
                _unit.replace.positionInGrid = targetPosition;
                OnWalkStopped();
                return;
            }
 
            _moveCallback = callback;
            _walk.FinishWalk += OnWalkStopped;
            _walk.WalkWithPath(pathNodes, walkWithsack);
        }

        public void MoveToRandomPosition(int minPathLength, int minRadius, int maxRadius, Action callback = null, bool walkWithSack = false)
        {
            var aStar = _unit.replace.unitIsland.aStar;
            var positionInGrid = _unit.replace.positionInGrid;
            var nodes = _unit.replace.unitIsland.grid;
            
            try
            {
                LinkedList<MyPathNode> pathNodes = null;
                int searchCount = 0;
                // Makes up to two tries. After a failed try the start is moved to the nearest free
                // node, so the second try starts from a free cell.
                while (pathNodes == null && searchCount < maxSearchCount)
                {
                    pathNodes = _bearPathService.GetPathToRandomPoint(positionInGrid,
                        aStar, nodes, minPathLength, minRadius, maxRadius);

                    if (pathNodes == null)
                    {
                        var positionIntCoords = new Vector2Int((int) positionInGrid.x, (int) positionInGrid.y);
                        positionInGrid = _bearPathService.FindNearestFreeGridNode(positionIntCoords, nodes);
                    }

                    searchCount++;
                }

                _moveCallback = callback;

                if (pathNodes == null)
                {
                    OnWalkStopped();
                    return;
                }

                _walk.FinishWalk += OnWalkStopped;
                _walk.WalkWithPath(pathNodes, walkWithSack);
            }
            catch (Exception ex)
            {
                DebugLogger.Error(null, $"{ex.Message}", LogColor.red);
            }
        }

        /// <summary>
        /// Clears the stored callback before invoking it. A callback that starts a new
        /// move keeps its own callback.
        /// </summary>
        private void OnWalkStopped()
        {
            // Removing the handler first keeps one subscription per move; removing a handler that
            // is absent does nothing.
            _walk.FinishWalk -= OnWalkStopped;
            if (_moveCallback != null)
            {
                var callback = _moveCallback;
                _moveCallback = null;
                callback();
            }
        }
    }
}
