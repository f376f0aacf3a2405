using System.Collections.Generic;
using UnityEngine;
using ServerDataModel;

/// <summary>
/// The mail the server holds for the player (ViralController's list): a node for each item,
/// cloned from NodeTemplate under NodesRoot, NodeStep apart, with the sender's name and avatar, a
/// "Message" child telling what came and the node's button ("Label" child): Take for a life, Send
/// for a friend asking for one. The button answers the item on the server
/// (SocialWorker.ConsumeMessagePack); a life taken is added to the player's lives, and the item
/// leaves the list and the mail count. NotFound shows when no mail is left.
/// </summary>
public class GoodiesMailWindow : GoodiesBaseWindow
{
    private const string LIFE = "life";

    public FriendInviteNode NodeTemplate;
    public Transform NodesRoot;
    public Vector3 NodeStep = new Vector3(0, -70, 0);
    public GameObject NotFound;

    private readonly List<FriendInviteNode> _nodes = new List<FriendInviteNode>();
    private List<MailPrize> _messages;
    private int _sending = -1;

    private void Start()
    {
        NodeTemplate.gameObject.SetActive(false);
        SocialWorker worker = AppController.GetInstance().SocialWorker;
        _messages = ViralController.GetMessages();
        for (int i = 0; i < _messages.Count; i++)
        {
            FriendInviteNode node = NodeTemplate.CloneAt(NodesRoot, NodeStep, i);
            node.name = "MailNode" + (i + 1);
            SocialProfile sender = worker.GetFriendSocialProfile(_messages[i].from);
            if (sender != null)
            {
                node.Load(sender);
            }
            bool life = _messages[i].type == LIFE;
            SetText(node.transform, "Message", life ? LangElement.MailWindowLable1 : LangElement.MailWindowLable2);
            SetText(node.ActionButton.transform, "Label", life ? LangElement.MailWindowTakeButton : LangElement.MailWindowSendButton);
            int index = i;
            node.ActionButton.OnClickUIItem += (tk2dUIItem item) => Answer(index);
            _nodes.Add(node);
        }
        NotFound.SetActive(_messages.Count == 0);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        AppController.GetInstance().SocialWorker.OnConsumeMessagePackFinished -= OnAnswered;
    }

    private static void SetText(Transform parent, string child, LangElement element)
    {
        Transform text = parent.Find(child);
        if (text != null)
        {
            TextMeshController controller = text.GetComponent<TextMeshController>();
            controller.Text = LangManager.GetText(element);
            controller.Commit();
        }
    }

    // One answer at a time: the server pack reports back once.
    private void Answer(int index)
    {
        if (_sending >= 0)
        {
            return;
        }
        _sending = index;
        SocialWorker worker = AppController.GetInstance().SocialWorker;
        worker.OnConsumeMessagePackFinished += OnAnswered;
        worker.ConsumeMessagePack(new List<int> { _messages[index].id });
    }

    private void OnAnswered(bool success)
    {
        AppController.GetInstance().SocialWorker.OnConsumeMessagePackFinished -= OnAnswered;
        MailPrize message = _messages[_sending];
        FriendInviteNode node = _nodes[_sending];
        _sending = -1;
        if (!success)
        {
            return;
        }
        ViralController.RemoveMessages(new List<int> { message.id });
        if (message.type == LIFE)
        {
            UserDataHolder.RestoreLivesWithFriends(message.count);
        }
        node.gameObject.SetActive(false);
        NotFound.SetActive(ViralController.GetTotalMessagesCount() == 0);
    }
}
