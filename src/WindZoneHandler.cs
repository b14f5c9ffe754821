/*
 * Moves this object back and forth forever between its starting position and one fixed point,
 * using chained DOTween moves.
 */
using UnityEngine;
using DG.Tweening;

public class WindZoneHandler : MonoBehaviour {
    Vector3 pos1, pos2;
    int dir = 1;
    bool isFirstTime = true;

    void Start() {
        pos1 = transform.position;
        pos2 = new Vector3(-5.92f, 1.6f, 2.4f);

        Invoke("StartPatrol", 3f);
    }

    /// <summary>
    /// Each move takes 1.5 s after a 1 s delay the first time and 2 s after that, and OnComplete
    /// calls this method again. The first leg runs from 4 to 5.5 s after Start and the return leg
    /// from 7.5 to 9 s.
    /// </summary>
    void StartPatrol() {
        float duration = 1.5f;
        float delay = isFirstTime ? 1f : 2f;

        isFirstTime = false;

        Vector3 targetPos;

        if(dir==1) {
            dir = 2;
            targetPos = pos2;
        } else {
            dir = 1;
            targetPos = pos1;
        }

        transform.DOMove(targetPos, duration).SetEase(Ease.OutSine).SetDelay(delay).OnComplete(StartPatrol);
    }

    void Update () {
    
    }
}
