using UnityEngine;

/// <summary>
/// Keeps the main camera behind and above the runner along its heading, further back once the
/// runner is dead.
/// </summary>
public class CameraController : Singleton<CameraController>
{
    protected CameraController(){}

    private Transform       gameCamera;
    private Transform       player;
    private CameraPosition  cameraPosition;

    public void Init ()
    {
        gameCamera  = GameObject.FindWithTag ("MainCamera").transform;
        player      = Singleton<GameController>.Instance.ReturnPlayerGameObject ().transform;
        cameraPosition = CameraPosition.PlayingGame;
    }

    public void Tick ()
    {
        float distance  = cameraPosition == CameraPosition.PlayerDead ? 14f : 6f;
        float height    = cameraPosition == CameraPosition.PlayerDead ? 8f : 4f;

        gameCamera.position = player.position - player.forward * distance + Vector3.up * height;
        gameCamera.rotation = Quaternion.LookRotation (player.position + Vector3.up - gameCamera.position);
    }

    public void ChangeCameraPosition (CameraPosition position)
    {
        cameraPosition = position;
    }
}
