/*
 * Holds three inspector-assigned textures and returns the one matching a button state, so callers
 * can index by state instead of choosing a field.
 */
using System;
using al;
using UnityEngine;


[Serializable]
public class ButtonTextures
{
    public Texture normal;
    public Texture hover;
    public Texture armed;

    public Texture this[ButtonState state]
    {
        get
        {
            switch (state)
            {
                case ButtonState.normal:
                    return normal;
                case ButtonState.hover:
                    return hover;
                case ButtonState.armed:
                    return armed;
				// Any state beyond the three listed yields null.
				default:
					return null;
            }
        }
    }
}
