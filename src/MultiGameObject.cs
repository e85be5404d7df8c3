/*
 * Serializable wrapper around a GameObject array that gives index access and both length forms.
 * The array starts empty, so Length is 0 rather than failing.
 */
using UnityEngine;

[System.Serializable]
public class MultiGameObject
{
    public GameObject[] gameObjects = new GameObject[0];

    public GameObject this[int index]
    {
        get
        {
            return gameObjects[index];
        }
        set
        {
            gameObjects[index] = value;
        }
    }

    public int Length
    {
        get
        {
            return gameObjects.Length;
        }
    }

    public long LongLength
    {
        get
        {
            return gameObjects.LongLength;
        }
    }
}
