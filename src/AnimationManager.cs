/*
 * Holds every running tile animation in a set and advances each one per frame. Those whose update
 * returns true are dropped, and the manager reports whether any remain so the game can hold input
 * until the board settles. Animations that drive an Animator fire a trigger when constructed, then
 * wait to see the layer-0 state leave "Idle" and return to it. Merge and disappear animations
 * slide the source tile onto the target and destroy it, and the disappear one also fades and
 * destroys the target. Tiles go to a dynamic layer while animating and back to a static layer
 * afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationManager {
    private readonly HashSet<Animation> activeAnimations;
    private readonly RuntimeAnimatorController animatorController;

    public AnimationManager() {
        activeAnimations = new HashSet<Animation>();
        // Loaded once and shared by every tile that attachTileAnimator equips.
        animatorController = ResourceManager.Load<RuntimeAnimatorController>(@"Animations/TileAnimatorController");
    }

    public bool update(float deltaTime) {
        // RemoveWhere runs update on every animation and removes the ones reporting completion in
        // the same pass.
        activeAnimations.RemoveWhere((Animation anim) => anim.update(deltaTime));
        return isInAnimation();
    }

    public bool isInAnimation() {
        return activeAnimations.Count > 0;
    }

    public void startAppearAnimation(GameObject tile) {
        activeAnimations.Add(new AppearAnimation(tile));
    }

    public void startMoveAnimation(GameObject tile, Vector3 target, float speed) {
        activeAnimations.Add(new MoveAnimation(tile, target, speed));
    }

    public void startMergeAnimation(GameObject fromObject, GameObject toObject, float speed) {
        activeAnimations.Add(new MergeAnimation(fromObject, toObject, speed));
    }

    public void startStuckAnimation(GameObject tile) {
        activeAnimations.Add(new StuckAnimation(tile));
    }

    /// <summary>
    /// The animation constructors below read this Animator, so a tile needs it before any of them
    /// is created.
    /// </summary>
    public void attachTileAnimator(GameObject gameObject) {
        gameObject.AddComponent<Animator>().runtimeAnimatorController = animatorController;
    }

    public void startDisappearAnimation(GameObject fromObject, GameObject toObject, float speed) {
        activeAnimations.Add(new DisappearAnimation(fromObject, toObject, speed));
    }
}

public class AppearAnimation : Animation {
    private GameObject appearObject;
    private bool hasStarted;

    public AppearAnimation(GameObject appearObject) {
        this.appearObject = appearObject;
        appearObject.GetComponent<Animator>().SetTrigger("Appear");
        hasStarted = false;
    }

    /// <summary>
    /// Right after SetTrigger the state can still read "Idle", so ending on the first Idle would
    /// finish at once. The animation only ends on Idle after a frame has shown a non-Idle state.
    /// </summary>
    public bool update(float deltaTime) {
        bool isAnimEnd = appearObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle");
        if (hasStarted) {
            return isAnimEnd;
        }
        if (!isAnimEnd) {
            hasStarted = true;
        }
        return false;
    }
}

public class MoveAnimation : Animation {
    private GameObject moveObject;
    private Vector3 targetLocation;
    private float speed;

    public MoveAnimation(GameObject moveObject, Vector3 targetLocation, float speed) {
        this.moveObject = moveObject;
        this.targetLocation = targetLocation;
        this.speed = speed;
    }

    public bool update(float deltaTime) {
        float amount = speed * deltaTime;
        // MoveTowards steps at most speed * deltaTime: speed 10 at 0.02 s moves 0.2 units. When
        // the target is closer than that, it lands exactly on the target, which lets the equality
        // check below end the animation.
        moveObject.transform.position = Vector3.MoveTowards(moveObject.transform.position, targetLocation, amount);
        return moveObject.transform.position == targetLocation;
    }
}

public class MergeAnimation : Animation {
    private GameObject fromObject;
    private GameObject toObject;
    private float speed;
    private bool moveFinished;
    private bool emphasizeStarted;
    private bool emphasizeFinished;

    public MergeAnimation(GameObject fromObject, GameObject toObject, float speed) {
        this.fromObject = fromObject;
        this.toObject = toObject;
        this.speed = speed;
        toObject.GetComponent<Animator>().SetTrigger("Emphasize");
        LayoutManager.setObjectToDynamicLayer(toObject); // to prevent moving tiles from being rendered behind
    }

    public bool update(float deltaTime) {
        // Both parts are evaluated into locals before combining, so movement and emphasis advance
        // together. A short-circuiting && would stall the emphasis until the move had finished.
        var finishedMove = updateMove(deltaTime);
        var finishedEmphasize = updateEmphasize();
        return finishedMove && finishedEmphasize;
    }

    private bool updateMove(float deltaTime) {
        if (moveFinished) {
            return true;
        }
        float amount = speed * deltaTime;
        // Chases the target's current position, so the source still arrives if the target moves.
        fromObject.transform.position = Vector3.MoveTowards(fromObject.transform.position, toObject.transform.position, amount);
        if (fromObject.transform.position == toObject.transform.position) {
            moveFinished = true;
            // The source tile is destroyed on arrival, and later frames skip the move through
            // moveFinished.
            GameObject.Destroy(fromObject);
        }
        return moveFinished;
    }

    private bool updateEmphasize() {
        if (emphasizeFinished) {
            return true;
        }
        // Uses the same start-then-Idle detection as AppearAnimation, and the target returns to
        // the static layer only once the emphasis ends.
        bool isAnimEnd = toObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle");
        if (emphasizeStarted) {
            if (isAnimEnd) {
                LayoutManager.setObjectToStaticLayer(toObject);
                emphasizeFinished = true;
            }
        } else {
            if (!isAnimEnd) {
                emphasizeStarted = true;
            }
        }
        return emphasizeFinished;
    }
}

public class StuckAnimation : Animation {
    private GameObject stuckObject;
    private bool hasStarted;

    public StuckAnimation(GameObject stuckObject) {
        this.stuckObject = stuckObject;
        stuckObject.GetComponent<Animator>().SetTrigger("Stuck");
        hasStarted = false;
        LayoutManager.setObjectToDynamicLayer(stuckObject);
    }

    public bool update(float deltaTime) {
        bool isAnimEnd = stuckObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle");
        if (hasStarted) {
            if (isAnimEnd) {
                // Returns the tile to the static layer that the constructor moved it away from.
                LayoutManager.setObjectToStaticLayer(stuckObject);
            }
            return isAnimEnd;
        }
        if (!isAnimEnd) {
            hasStarted = true;
        }
        return false;
    }
}

public class DisappearAnimation : Animation {
    private GameObject fromObject;
    private GameObject toObject;
    private float speed;
    private bool moveFinished;
    private bool disappearStarted;
    private bool disappearFinished;

    public DisappearAnimation(GameObject fromObject, GameObject toObject, float speed) {
        this.fromObject = fromObject;
        this.toObject = toObject;
        this.speed = speed;
        toObject.GetComponent<Animator>().SetTrigger("Emphasize");
        LayoutManager.setObjectToDynamicLayer(toObject); // to prevent moving tiles from being rendered behind
    }

    public bool update(float deltaTime) {
        // Evaluated separately for the same reason as in MergeAnimation, so the move and the fade
        // run in parallel.
        var finishedMove = updateMove(deltaTime);
        var finishedDisappear = updateDisappear(deltaTime);
        return finishedMove && finishedDisappear;
    }

    private bool updateMove(float deltaTime) {
        if (moveFinished) {
            return true;
        }
        float amount = speed * deltaTime;
        fromObject.transform.position = Vector3.MoveTowards(fromObject.transform.position, toObject.transform.position, amount);
        if (fromObject.transform.position == toObject.transform.position) {
            moveFinished = true;
            GameObject.Destroy(fromObject);
        }
        return moveFinished;
    }

    private bool updateDisappear(float deltaTime) {
        if (disappearFinished) {
            return true;
        }
        bool isAnimEnd = toObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle");
        if (disappearStarted) {
            if (isAnimEnd) {
                LayoutManager.setObjectToStaticLayer(toObject);
                // The target is destroyed too, so unlike a merge no tile object remains at the
                // slot.
                GameObject.Destroy(toObject);
                disappearFinished = true;
            }
            else {
                SpriteRenderer[] ss = toObject.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer s in ss) {
                    float a = s.color.a, b = s.color.b, r = s.color.r, g = s.color.g;
                    // Alpha drops 7 per second, about 0.117 per frame at 60 fps, so a fully opaque
                    // sprite turns transparent in about 0.14 s while the animation plays.
                    s.color = new Color(r,g,b,a - deltaTime * 7);
                }
            }
          
        }
        else {
            if (!isAnimEnd) {
                disappearStarted = true;
            }
        }
        return disappearFinished;
    }
}
