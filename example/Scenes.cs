using System.Collections.Generic;
using UnityEngine;

/// <summary>The lobby and game scenes, built as the host's scene files would hold them.</summary>
public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("book_mould1_start", BuildBook);
        EngineHost.RegisterScene("prirorex_mould1_start", BuildPriroRex);
        EngineHost.RegisterScene("ixbevan_mould1_start", () => Camera("game camera"));
    }

    static GameObject Camera(string name)
    {
        var camera = new GameObject(name);
        camera.AddComponent<Camera>();
        return camera;
    }

    static void BuildBook()
    {
        Camera("book camera");
        var positions = new GameObject("huodongpositions");
        positions.SetActive(false);
        var p0 = new GameObject("position0");
        p0.transform.SetParent(positions.transform);
        p0.transform.localPosition = new Vector3(-2, 0, 10);
        var p1 = new GameObject("position1");
        p1.transform.SetParent(positions.transform);
        p1.transform.localPosition = new Vector3(2, 0, 10);
        positions.AddComponent<HuoDongPositions>();
        positions.SetActive(true);

        var book = new GameObject("book");
        Animator animator = book.AddComponent<Animator>();
        animator.states = new List<AnimatorState>
        {
            new AnimatorState { name = "open", length = 1.5f, next = "idle" },
            new AnimatorState { name = "idle", behaviours = new List<string> { "Anim_book_idle" } },
            new AnimatorState { name = "select", behaviours = new List<string> { "Anim_book_select" } },
        };
        animator.defaultState = "open";
        book.AddComponent<GetPrizeLogic>();
        book.AddComponent<BookLogic>().mAnimator = animator;
    }

    static void BuildPriroRex()
    {
        // The AR camera looks down +z at the point where the treasure box lands (0, -0.6, 0).
        Camera("ar camera").transform.position = new Vector3(0, 0, -10);
        var logic = new GameObject("prirorex");
        logic.AddComponent<GetPrizeLogic>();
        logic.AddComponent<PriroRexArLogic>();
    }
}
