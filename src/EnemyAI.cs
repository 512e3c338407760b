using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclasses supply AILoop, which is rerun forever until StopAllCoroutines, as Enemy.Die does.
/// </summary>
public abstract class EnemyAI: MonoBehaviour {
    protected Enemy enemy;
    public virtual void StartAI(Enemy enemy) {
        this.enemy = enemy;
        StartCoroutine(loopWrapper());
    }

    IEnumerator loopWrapper() {
        while(true) {
            yield return AILoop();
        }
    }

    protected abstract IEnumerator AILoop();

    protected IEnumerator MoveTo(Vector3 position) {
        var pathRequest = enemy.seeker.StartPath(transform.position, position);

        while(!pathRequest.IsDone()) {
            yield return null;
        }

        // we've found a path, try to move towards it
        var path = pathRequest.GetPath();

        if(path.error) {
            Debug.LogError("error path.");
            yield break;
        }

        foreach(var pos in path.vectorPath) {
            // A waypoint counts as reached within 0.2 units. Squared distances avoid a square
            // root.
            while((pos - transform.position).sqrMagnitude > 0.2f * 0.2f) {
                enemy.MoveTowards(pos);

                // Leaving the ground ends the move early. The next AILoop pass decides what to do.
                if(!enemy.controller.isGrounded) {
                    yield break; // that's all for now, jim!
                }
                yield return null;
            }
        }
    }

    protected IEnumerator StepTowards(Vector3 position) {
        var pathRequest = enemy.seeker.StartPath(transform.position, position);

        while(!pathRequest.IsDone()) {
            yield return null;
        }

        // we've found a path, try to move towards it
        var path = pathRequest.GetPath();

        if(path.error) {
            Debug.LogError("error path.");
            yield break;
        }

        // Only one waypoint is used, so each call moves one step: the first one past the node it
        // stands on.
        var pos = path.vectorPath[Mathf.Min(1, path.vectorPath.Count - 1)];
        while((pos - transform.position).sqrMagnitude > 0.2f * 0.2f) {
            enemy.MoveTowards(pos);

            if(!enemy.controller.isGrounded) {
                yield break; // that's all for now, jim!
            }
            yield return null;
        }
    }
}
