/*
 * Panel actions (confirm, rotate, cancel and delete) plus subscribing and unsubscribing.
 */
using UnityEngine;

public interface IPanelEvents
{
    void Confirm();
    void Rotate();
    void Cancel();
    void Delete();
    void Subscribe();
    void Unsubscribe();
}
