/*
 * Serializable UnityEvent with one int argument, so it can appear as an inspector field.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class PassIntEvent : UnityEvent<int>
{
}
