/*
 * Places an energy ball on a horizontal track between minCoordinate and maxCoordinate at a fixed
 * height. It either snaps the ball to one of a given number of steps or slides it by a fraction,
 * and it turns horizontal pointer drags into Left or Right events.
 */
using System;
using UnityEngine;

public class MovableEnergyBall : MonoBehaviour
{
  [SerializeField]
  private float minCoordinate;
  [SerializeField]
  private float maxCoordinate;

  private float _pointerDownXPosition;
  private float _stepPoint;

  private readonly float _yPosition = 2.2f;

  public event Action<MovableEnergyBallDirection> EnergyBallMoved;

  public void Initialize(int pointsNumber)
  {
    // Step = (|max| + |min|) / points. Example: min -100, max 100 and 4 points give a step of 50,
    // so MoveBall(2) puts the ball at x 0. This equals max minus min only when min ≤ 0 ≤ max.
    _stepPoint =
      (Mathf.Abs(maxCoordinate) + Mathf.Abs(minCoordinate)) /
      pointsNumber;

    MoveBall(0);
  }

  public void MoveBall(int pointsNumber)
  {
    float nextPosition = minCoordinate + _stepPoint * pointsNumber;
    transform.localPosition = new Vector3(nextPosition, _yPosition);
  }

  public void MoveBallFluently(float percent)
  {
    // Mathf.Lerp clamps percent to the range 0 to 1, so the ball stays between the two ends.
    float nextPosition = Mathf.Lerp(minCoordinate, maxCoordinate, percent);
    transform.localPosition = new Vector3(nextPosition, _yPosition);
  }

  public void OnPointerDown()
  {
    _pointerDownXPosition = Input.mousePosition.x;
  }

  public void OnPointerUp()
  {
    float pointerUpXPosition = Input.mousePosition.x;

    // Drags shorter than 10 screen pixels are ignored as taps.
    if (Mathf.Abs(_pointerDownXPosition - pointerUpXPosition) < 10f)
      return;

    // A pointer released to the left of where it went down gives Left; anything else gives Right.
    MovableEnergyBallDirection direction = _pointerDownXPosition > pointerUpXPosition
      ? MovableEnergyBallDirection.Left
      : MovableEnergyBallDirection.Right;

    if (EnergyBallMoved != null)
      EnergyBallMoved(direction);
  }
}
