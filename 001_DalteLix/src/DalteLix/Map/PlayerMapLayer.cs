/*
 * Moves the player cursor to a world position converted into map space, and ignores area reveals.
 */
using DalteLix.Map;
using UnityEngine;

namespace DalteLix.Map
{

    public class PlayerMapLayer : MapLayer
    {
        [SerializeField]
        Transform playerCursor;


        public void MovePlayerCursorTo(Vector3 worldPosition)
        {
            playerCursor.position = worldToMapMatrix.MultiplyPoint3x4(worldPosition);
        }

        public override void OnMapAreaReveal(string area)
        {
        }
    }

}
