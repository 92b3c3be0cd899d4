/*
 * Three separate interfaces let a component take 2D trigger enter, stay or exit callbacks
 * independently.
 */
using UnityEngine;

public interface IOnTriggerEnterReceive2D
{
    void OTEnterReceive2D(Collider2D other);
}

public interface IOnTriggerStayReceive2D
{
    void OTStayReceive2D(Collider2D other);
}

public interface IOnTriggerExitReceive2D
{
    void OTExitReceive2D(Collider2D other);
}
