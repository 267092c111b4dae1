// Stand-in for the game's server: messages between players (PROTOCOL.md section 11).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        private const int MessagePageSize = 10;

        private JsonObject messages__loadInbox(JsonObject data)
        {
            return MessagePage("inbox", Int(data["page"]));
        }

        private JsonObject messages__loadOutbox(JsonObject data)
        {
            return MessagePage("outbox", Int(data["page"]));
        }

        private JsonObject messages__loadDoubleBox(JsonObject data)
        {
            return new JsonObject { ["inbox"] = Mailbox("inbox"), ["outbox"] = Mailbox("outbox") };
        }

        /// <summary>A message to or from the player, read: it is no longer new.</summary>
        private JsonObject messages__loadMessage(JsonObject data)
        {
            JsonObject message = Find("messages", "id", Int(data["id"]));
            if (message == null || (Int(message["receiver_id"]) != Int(Player["user_id"]) && Int(message["sender_id"]) != Int(Player["user_id"])))
            {
                return null;
            }
            if (Int(message["receiver_id"]) == Int(Player["user_id"]))
            {
                message["new"] = "0";
            }
            return new JsonObject { ["message"] = new JsonObject { ["sender_id"] = Int(message["sender_id"]), ["sender"] = UserName(message["sender_id"]),
                ["recipient"] = UserName(message["receiver_id"]), ["subject"] = (string)message["subject"], ["body"] = (string)message["body"], ["timestamp"] = Int(message["timestamp"]) } };
        }

        /// <summary>Sends a message to the player of that name.</summary>
        private JsonObject messages__sendMessage(JsonObject data)
        {
            JsonObject receiver = FindName((string)data["receiver"]);
            if (receiver == null)
            {
                return null;
            }
            int id = 1;
            foreach (JsonNode message in (JsonArray)Farm["messages"])
            {
                id = System.Math.Max(id, Int(message["id"]) + 1);
            }
            ((JsonArray)Farm["messages"]).Add(new JsonObject { ["id"] = id, ["sender_id"] = Int(Player["user_id"]), ["receiver_id"] = Int(receiver["user_id"]), ["new"] = "1",
                ["timestamp"] = Now, ["subject"] = (string)data["subject"], ["body"] = (string)data["body"] });
            return new JsonObject();
        }

        /// <summary>Deletes the player's messages of those ids; answers the first inbox page.</summary>
        private JsonObject messages__deleteMultiple(JsonObject data)
        {
            foreach (JsonNode id in (JsonArray)data["ids"])
            {
                JsonObject message = Find("messages", "id", Int(id));
                if (message != null && (Int(message["receiver_id"]) == Int(Player["user_id"]) || Int(message["sender_id"]) == Int(Player["user_id"])))
                {
                    ((JsonArray)Farm["messages"]).Remove(message);
                }
            }
            return MessagePage("inbox", 0);
        }

        /// <summary>One page (from 0) of a mailbox, with the box's size and the page size.</summary>
        private JsonObject MessagePage(string box, int page)
        {
            JsonArray all = Mailbox(box);
            JsonArray shown = new JsonArray();
            for (int i = page * MessagePageSize; i < all.Count && i < (page + 1) * MessagePageSize; i++)
            {
                shown.Add(all[i].DeepClone());
            }
            return new JsonObject { [box] = shown, ["messageAmount"] = all.Count, ["pageSize"] = MessagePageSize };
        }

        /// <summary>The messages the player received (inbox) or sent (outbox), newest first.</summary>
        private JsonArray Mailbox(string box)
        {
            bool inbox = box == "inbox";
            List<JsonNode> messages = new List<JsonNode>((JsonArray)Farm["messages"]);
            messages.Sort((a, b) => Int(b["timestamp"]).CompareTo(Int(a["timestamp"])));
            JsonArray list = new JsonArray();
            foreach (JsonNode message in messages)
            {
                if (Int(message[inbox ? "receiver_id" : "sender_id"]) == Int(Player["user_id"]))
                {
                    JsonNode other = message[inbox ? "sender_id" : "receiver_id"];
                    list.Add(inbox
                        ? new JsonObject { ["id"] = Int(message["id"]), ["sender_id"] = Int(other), ["sender_name"] = UserName(other), ["new"] = (string)message["new"],
                            ["timestamp"] = Int(message["timestamp"]), ["subject"] = (string)message["subject"], ["body"] = (string)message["body"] }
                        : new JsonObject { ["id"] = Int(message["id"]), ["user_id"] = Int(other), ["user_name"] = UserName(other), ["new"] = (string)message["new"],
                            ["timestamp"] = Int(message["timestamp"]), ["subject"] = (string)message["subject"] });
                }
            }
            return list;
        }

        /// <summary>The name of the player or of the other player with that id.</summary>
        private string UserName(JsonNode userID)
        {
            return Int(userID) == Int(Player["user_id"]) ? (string)Player["name"] : (string)Find("players", "user_id", Int(userID))?["name"];
        }
    }
}
