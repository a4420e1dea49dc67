using UnityEngine;

// Тэги выведены как константы, потому что в тэгах не может быть пробелов, а хотелось более наглядно.
public class Tags : MonoBehaviour
{
    public const string GameController = "GameController";
    public const string Player = "Player";
    public const string NPC = "NPC";
	/// <summary>
	/// Layer index, not a mask; use 1 &lt;&lt; LayerWater for raycast masks.
	/// </summary>
	public const int LayerWater = 4;
}
