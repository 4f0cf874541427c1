using UnityEngine;

// The start. The floor box is a blank placeholder for the CAD room's model.
public static class RoomBuilder
{
    public static void Build()
    {
        var floor = new GameObject().AddComponent<BoxCollider>();
        floor.size = new Vector3(2f, 0.2f, 2f);
        floor.transform.position = new Vector3(0f, -0.1f, 0f);

        var player = new GameObject().AddComponent<CharacterController>();
        player.height = RoomGame.PlayerHeight;
        player.radius = RoomGame.PlayerRadius;
        var game = player.gameObject.AddComponent<RoomGame>();
        game.view = new GameObject().transform;
        game.view.parent = player.transform;
        game.view.localPosition = new Vector3(0f, RoomGame.EyeHeight, 0f);

        // Out of the spawn's reach; no two bob in step.
        for (int i = 0; i < game.targetCount; i++)
        {
            var core = new GameObject().AddComponent<BoxCollider>();
            core.size = new Vector3(0.1f, 0.1f, 0.1f);
            core.isTrigger = true;
            core.gameObject.AddComponent<RoomToken>();
            core.transform.position = Quaternion.Euler(0f, (i + 0.25f) * 360f / game.targetCount, 0f) * new Vector3(0f, RoomGame.EyeHeight, 0.7f);
        }
    }
}
