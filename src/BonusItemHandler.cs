/*
 * Animates a bonus item and removes it when hit. At Start the item is flattened on Y to 1% of its
 * scale, and its X and Z scale pulse back and forth forever. StartDestory stops those tweens,
 * restores the Y scale, then moves and rotates the item for 0.35 s. When that finishes,
 * OnEndOfDestroyAni clears GameData.isBonusItemOn and destroys the object. DestroyImmediately
 * skips the animation.
 */
using UnityEngine;
using DG.Tweening;


public class BonusItemHandler : MonoBehaviour {

    private const float ITEM_POS_Y = 0.4f;
    private float originalScaleY;
    public bool isHitted = false;

    private float movementYAmount = 0.6f;

    void Start () {
		
        this.transform.DOLocalMoveY(0.5f, 0);
        this.transform.DOLocalMove(this.transform.position + this.transform.up * 0.25f, 0);
        float originalScaleX = this.transform.localScale.x;
        originalScaleY = this.transform.localScale.y;
        // A zero duration applies the scale at once, so the item starts nearly flat.
        this.transform.DOScaleY(originalScaleY * 0.01f, 0);

        // GameData.isPizzleExtednd is set by LevelManager.LevelUp, so level 2 pulses wider.
        float scaleXYZ = GameData.isPizzleExtednd ? 1.235f : 1.125f;

        this.transform.DOScaleX(originalScaleX * scaleXYZ, 1.25f).SetLoops(-1,LoopType.Yoyo);
        this.transform.DOScaleZ(originalScaleX * scaleXYZ, 1.25f).SetLoops(-1, LoopType.Yoyo);
    }

    void Update () {
        if (!isHitted) {
        }
    }
		

    void LookAtCamera() {
        base.transform.LookAt(Camera.main.transform.position, Vector3.back);
        base.transform.rotation = base.transform.rotation * Quaternion.Euler(90, 0, 0);
    }
	

    public void StartDestory () {
        isHitted = true;
        // The X/Z pulses loop forever (-1 loops), so they must be killed before the destroy tweens
        // start.
        this.transform.DOKill ();
        this.transform.DOScaleY (originalScaleY,0);
        this.transform.DOLocalMoveY(0.5f,0.35f);
        this.transform.DOLocalRotate(new Vector3(-90,-45, -90),0.35f).SetEase(Ease.OutSine).OnComplete(OnEndOfDestroyAni);
    }

    void OnEndOfDestroyAni () {

        GameData.isBonusItemOn = false;
        Destroy(this.gameObject);
    }

    public void DestroyImmediately() {
        isHitted = true;
        OnEndOfDestroyAni ();
    }
}
