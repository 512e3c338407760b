/*
 * Places rooms by giving each one a padded, gravity-free physics box and letting Unity's 2D
 * physics push overlapping boxes apart, with the solvers map linking each body back to its room.
 * Run WaitForSolution as a coroutine after construction, and read the body positions once it
 * finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DungeonRoomPositionSolver
{
    public Dictionary<Rigidbody2D, DungeonRoom> solvers = new Dictionary<Rigidbody2D, DungeonRoom>();

    public DungeonRoomPositionSolver(DungeonRoom[] rooms)
    {
        foreach (var room in rooms)
        {
            AddSolverForRoom(room);
        }
    }

    private void AddSolverForRoom(DungeonRoom room)
    {
        var go = new GameObject("Room Solver");
        var rb = go.AddComponent<Rigidbody2D>();
        rb.gravityScale = 0;
        rb.freezeRotation = true;
        var col = go.AddComponent<BoxCollider2D>();
        // The padding adds two tiles per side, so SizeX 10 with TileSize 2 gives a width of 20 + 8
        // = 28.
        col.size = new Vector3(room.SizeX * room.TileSize + room.TileSize * 4f, room.SizeY * room.TileSize + room.TileSize * 4f);
        go.transform.position = new Vector2(UnityEngine.Random.value, UnityEngine.Random.value) + room.Push;
        solvers.Add(rb, room);
    }

    public IEnumerator WaitForSolution()
    {
        var originalFixedDeltaTime = UnityEngine.Time.fixedDeltaTime;
        UnityEngine.Time.fixedDeltaTime = 1f/100f; // 100 fps
        while (!solvers.Keys.All(x => x.IsSleeping()))
        {
            yield return null;
        }
        UnityEngine.Time.fixedDeltaTime = originalFixedDeltaTime;
    }
}
