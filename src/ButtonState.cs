public enum ButtonState
{
                       /// <summary>The button is in normal (up) state</summary>
	normal,
                       /// <summary>The button is currently being hovered over</summary>
    hover,
                       /// <summary>The button is in it's down state</summary>
	armed
}
