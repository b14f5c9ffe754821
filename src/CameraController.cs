/*
 * Moves the camera between fixed heights for level 1, level 2 and a take-off view, using DOTween.
 * Start records the starting Y, and Setup replaces it with 4.8 on 3.5-inch screens. EnterTakeOff
 * saves the current Y before moving, and BackToGameFromTakeOff returns to that value. The take-off
 * exit therefore depends on EnterTakeOff having run first.
 */
using UnityEngine;
using DG.Tweening;

public class CameraController : MonoBehaviour {

    Vector3 target;
    float _initCameraPosY;
    float _savedCameraPosY;

    Vector3 cameraTargetPos;

    void Start () {

        _initCameraPosY = transform.position.y;
        target = Vector3.zero;	
    }
	
    void update() {
        this.transform.LookAt (target);
    }
    public void Setup() {

        if (GameData.is35inchScreen) {
            Vector3 pos = this.camera.transform.position;
            // The chained assignment also changes _initCameraPosY, so BackToLevel1 later returns
            // to 4.8.
            pos.y = _initCameraPosY = 4.8f;

            this.transform.position = pos;
        }
    }


    public void BackToLevel1(float inTime) {
        cameraTargetPos = Camera.main.transform.position;
        cameraTargetPos.y = _initCameraPosY;
        Camera.main.transform.DOMoveY(cameraTargetPos.y, inTime).SetEase(Ease.OutExpo);
    }

    public void NavigateToLevel2(float inTime) {
        cameraTargetPos = Camera.main.transform.position;

        cameraTargetPos.y = GameData.is35inchScreen ? 7.90f : 9.32f;
        Camera.main.transform.DOMoveY(cameraTargetPos.y, inTime).SetEase(Ease.OutExpo);
    }

    public void EnterTakeOff(float inTime) {
        _savedCameraPosY = Camera.main.transform.position.y;
		
        float adj = 34.660004f;

        cameraTargetPos = Camera.main.transform.position;
        cameraTargetPos.y = GameData.current_game_level == GAME_LEVEL.LEVEL_1 ? 154.3f : 152.51f;
        // Level 1 gives 154.3 - 34.660004 = 119.639996, and level 2 gives 117.849996.
        cameraTargetPos.y -= adj;
        cameraTargetPos.z = GameData.current_game_level == GAME_LEVEL.LEVEL_1 ? -6.69f : -10f;
		

        if (GameData.is35inchScreen) {
            cameraTargetPos.z = GameData.current_game_level == GAME_LEVEL.LEVEL_1 ? -6.2f : -9.51f;
        }
        

        Vector3 goRot = Vector3.zero;

        float delayTime = 0.015f;
        this.transform.DOMove(cameraTargetPos, inTime).SetEase(Ease.OutQuart).SetDelay(delayTime);
        // The rotation starts 0.515 s after the call and lasts three quarters of inTime, so the
        // camera turns while it is still moving.
        this.transform.DORotate(goRot,inTime*0.75f).SetEase(Ease.OutSine).SetDelay(delayTime + 0.5f);
	
    }
    public void BackToGameFromTakeOff(float inTime) {
        cameraTargetPos = Camera.main.transform.position;
        cameraTargetPos.y = _savedCameraPosY;
        cameraTargetPos.z = 0;

        Vector3 goRot = new Vector3(90,0,0);

        float delayTime = 0;
        this.transform.DOMove(cameraTargetPos, inTime).SetEase(Ease.OutQuart).SetDelay(delayTime);
        // The rotation to 90 degrees on X starts at half of inTime and lasts a quarter, so it ends
        // before the move does.
        this.transform.DORotate(goRot,inTime*0.25f).SetEase(Ease.OutSine).SetDelay(delayTime + (inTime*0.5f));
    }


}
