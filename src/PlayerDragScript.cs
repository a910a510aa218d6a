/*
 * Forwards UI drag events to the static player that PlayerControl.Start sets in multiplayer: a
 * drag start draws, each drag aims, and the drag end releases.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerDragScript : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler 
{
	public static PlayerControl player;

	public void OnBeginDrag(PointerEventData eventData)
	{
		player.DrawBowMultiplayer(eventData.position);
	}

	public void OnDrag(PointerEventData eventData)
	{
		player.AimBowMultiplayer(eventData.position);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		player.ReleaseBowMultiplayer();
	}
}
