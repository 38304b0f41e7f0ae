/*
 * Copies the current frame's Input.touches into a new list on every call, for SwipeController.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputHelper : MonoBehaviour {
  private static TouchCreator lastFakeTouch = null;

  public static List<Touch> GetTouches() {
    List<Touch> allTouches = new List<Touch>();
    allTouches.AddRange(Input.touches);
    return allTouches;
  }

}
