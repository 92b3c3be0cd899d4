/*
 * Typed UnityEvents that pass a Creature, a Creature_String or a GameObject to their listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class PassCreatureEvent : UnityEvent<Creature> { }
public class PassCreatureAndStringEvent : UnityEvent<Creature_String> { }
public class PassGameobjectEvent : UnityEvent<GameObject> { }
