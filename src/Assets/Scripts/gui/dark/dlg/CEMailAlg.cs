/*
 * Runs the tell-a-friend mail flow as a state machine that advances once per process call. It
 * starts in CHECK after asking the mail plugin for support, and polls the plugin result until it
 * is no longer NONE. It then asks a yes/no question, shows a sending message, calls sendImage and
 * waits for the outcome. The WAIT and WAIT2 states each use one call, so the sending message stays
 * up for two calls before sendImage runs. Every new message goes to the receiver through
 * onEMailMessage; the flow finishes with onEMailEnd, and after a success onEMailSuccess is sent
 * first, with onEMailEnd following once the success message is dismissed.
 */
using UnityEngine;

public class CEMailAlg : CObject
{
    private enum E_STATE
    {
        CHECK,
        DIALOG,
        WAIT,
        WAIT2,
        OPEN,
        MESSAGE
    }

    private IEMailAlgReceiver receiver;
    private CMessage msg;
    private E_STATE state;
    private CDarkScene scene;

    public CEMailAlg(CDarkScene _scene, IEMailAlgReceiver _receiver)
    {
        receiver = _receiver;
        scene = _scene;
        state = E_STATE.CHECK;
        Plugins.getMail().checkSupported();
        scene.getMgr().getGame().getCollector().onTellFriendsClick();
    }
    public override void release()
    {
        base.release();
        freeMessage();
    }
    public void process()
    {
        if (state == E_STATE.CHECK)
        {
            E_RESULT _result = Plugins.getMail().getResult();
            if (_result != E_RESULT.NONE)
            {
                if (_result == E_RESULT.SUCCESS)
                {
                    state = E_STATE.DIALOG;
                    newMessage(new CMessage(scene, scene.getMgr().getText("tell_question"), true, false));
                }
                else
                {
                    state = E_STATE.MESSAGE;
                    newMessage(new CMessage(scene,  scene.getMgr().getText("error_mail"), true));
                }
            }
        }
        else if (state == E_STATE.DIALOG)
        {
            // A negative index means no choice has been made yet. Index 0 goes on to sending; any
            // other index ends the flow.
            if (msg.getIndex() >= 0)
            {
                if (msg.getIndex() == 0)
                {
                    scene.getMgr().getGame().getCollector().onTellFriendsSuccess();
                    state = E_STATE.WAIT;
                    newMessage(new CMessage(scene, scene.getMgr().getText("sending")));
                }
                else
                {
                    freeMessage();
                    receiver.onEMailEnd();
                }
            }
        }
        else if (state == E_STATE.WAIT)
        {
            state = E_STATE.WAIT2;
        }
        else if (state == E_STATE.WAIT2)
        {
            state = E_STATE.OPEN;
            // The body is HTML: the localized text followed by two links whose URLs come from the
            // user config.
            string str = scene.getMgr().getText("tell_text") + "<br>" + "<a href=\"" + Config.getUserConfig().downloadUrlIOS + "\">iOS</a>" +
                                                                "<br>" + "<a href=\"" + Config.getUserConfig().downloadUrlAndroid + "\">Android</a>";
            Plugins.getMail().sendImage(string.Empty, scene.getMgr().getText("tell_theme"), str, "promo/tellfriend.jpg", "image.png");
        }
        else if (state == E_STATE.OPEN)
        {
            E_RESULT res = Plugins.getMail().getResult();
            if (res != E_RESULT.NONE)
            {
                // The sending message is released for every result. On CANCEL no new message is
                // created before the flow ends.
                freeMessage();
                if (res == E_RESULT.SUCCESS)
                {
                    newMessage(new CMessage(scene, scene.getMgr().getText("success"), true));
                    state = E_STATE.MESSAGE;
                    receiver.onEMailSuccess(); 
                }
                else if (res == E_RESULT.FAIL)
                {
                    newMessage(new CMessage(scene, scene.getMgr().getText("error"), true));
                    state = E_STATE.MESSAGE;
                }
                else if (res == E_RESULT.CANCEL)
                {
                    receiver.onEMailEnd();
                }
            }
        }
        else if (state == E_STATE.MESSAGE)
        {
            // Any chosen index dismisses the final message and ends the flow.
            if (msg.getIndex() >= 0)
            {
                freeMessage();
                receiver.onEMailEnd();
            }
        }
    }
    public void draw()
    {
        if (msg != null)
            msg.draw();
    }
    /// <summary>
    /// Releases the current message first, so only one message exists at a time.
    /// </summary>
    private void newMessage(CMessage _msg)
    {
        freeMessage();
        msg = _msg;
        receiver.onEMailMessage(msg);
    }
    private void freeMessage()
    {
        if (msg != null)
        {
            msg.release();
            msg = null;
        }
    }

}
