/*
 * Forwards this object's 2D trigger enter, stay and exit events to components on Receiver that
 * implement the matching receiver interfaces. The lookups are cached in Start, so Receiver must be
 * set by then. An event with no matching receiver is ignored.
 */
using UnityEngine;

public class TriggerNotifier2D : MonoBehaviour
{
    public GameObject Receiver;

    IOnTriggerEnterReceive2D _TEnterReceiver;
    IOnTriggerStayReceive2D _TStayReceiver;
    IOnTriggerExitReceive2D _TExitReceiver;

    private void Start()
    {
        _TEnterReceiver = Receiver.GetComponent<IOnTriggerEnterReceive2D>();
        _TStayReceiver = Receiver.GetComponent<IOnTriggerStayReceive2D>();
        _TExitReceiver = Receiver.GetComponent<IOnTriggerExitReceive2D>();
    }


    private void OnTriggerEnter2D(Collider2D other)
    {
        if (_TEnterReceiver != null)
        {
            _TEnterReceiver.OTEnterReceive2D(other);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (_TStayReceiver != null)
        {
            _TStayReceiver.OTStayReceive2D(other);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (_TExitReceiver != null)
        {
            _TExitReceiver.OTExitReceive2D(other);
        }
    }

}
