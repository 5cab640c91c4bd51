using UnityEngine;

using DG.Tweening;

public class Basics : MonoBehaviour
{
    public Transform cubeA; // Assign in inspector
    public Transform cubeB; // Assign in inspector

    void Start()
    {
        // No recycling, safe mode on, and only errors are logged.
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        
        // Tween a cube's position a funny way
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

        // Same as above, but do it by tweening Vector3 values
        DOTween.To(() => cubeB.position, (x) => cubeB.position = x, new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
