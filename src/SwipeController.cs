/*
 * On each LateUpdate it reads every touch: Began and Ended turn the animator's "isMoving" on and
 * off, and Moved turns the touch delta into a unit direction and a speed for PlayerController.Move
 * while the game runs. Each moving finger calls Move separately, so two fingers move the player
 * twice in one frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwipeController : MonoBehaviour {
  public Animator playerAnimator;
  private Touch beforePosition;
  private Touch afterPosition;
  private Vector2 direction;
  private float speed;

  //이동 중 처리
  void LateUpdate() {
    // Swipe 입력을 체크합니다.
    List<Touch> allTouches = InputHelper.GetTouches();
    if (allTouches.Count > 0) {
      foreach (Touch touch in allTouches) {
        if (touch.phase == TouchPhase.Began) {
          playerAnimator.SetBool("isMoving", true);
        }
        // TouchPhase.Moved : 이동중인 상태를 체크합니다.
        if (touch.phase == TouchPhase.Moved) {
          // 스와이프 각도 및 방향을 구합니다.
          if(touch.deltaPosition.magnitude > 0 && touch.deltaTime > 0) {
            // Rescales the delta to this frame's length: 20 px over a 0.02 s touch with a 0.016 s
            // frame gives speed 16.
            direction = (touch.deltaPosition * Time.deltaTime / touch.deltaTime ).normalized;
            speed = touch.deltaPosition.magnitude * Time.deltaTime / touch.deltaTime;
          }
          else if(touch.deltaPosition.magnitude > 0 && touch.deltaTime == 0) {
            // With no touch time, the raw delta length is used as the speed.
            direction = (touch.deltaPosition * Time.deltaTime / .016f).normalized;
            speed = touch.deltaPosition.magnitude;
          }
          else {
            // With no delta, the direction is the zero vector and the speed is 1.
            direction = touch.deltaPosition.normalized;
            speed = 1;
          }

          if(GameManager.instance.isGaming)//캐릭터 이동
            PlayerController.instance.Move(direction, speed);
        }
        //스와이프가 마지막(뗐을 경우)
        if(touch.phase == TouchPhase.Ended) {
          playerAnimator.SetBool("isMoving", false);
        }
      }
    }
  }
}
