/*
 * Common base for master tables; each subclass fills itself in Init.
 */
using UnityEngine;

public abstract class Master
{
    public abstract void Init();
}
