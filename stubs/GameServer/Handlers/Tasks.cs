// Stand-in for the game's server: tasks and story quests (PROTOCOL.md section 7).
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>A task done (current reached goal) pays its rewards; the next waiting task takes its place.</summary>
        private JsonObject task__finishTask(JsonObject data)
        {
            JsonObject task = Find("tasks", "task_id", Int(data["taskID"]));
            if (task == null || Int(task["current"]) < Int(task["goal"]))
            {
                return null;
            }
            JsonObject answer = new JsonObject();
            AddPoints(Int(task["points"]));
            Add(Player, "money", Int(task["money"]));
            Add(Player, "coins", Int(task["coins"]));
            ChangeItems(answer, Int(task["amount"]) > 0 ? new JsonArray(ItemEntry(Int(task["item"]), Int(task["amount"]))) : new JsonArray());
            Add(Player, "tasksDone", 1);
            Replace("tasks", task, "newTasks");
            return Repeating(With(answer, "task__getCurrentTasks"));
        }

        /// <summary>Counts an amount done toward the running tasks of that kind and specific (an item; 0: customers), up to their goal.</summary>
        private void Progress(string kind, int specific, int amount)
        {
            foreach (JsonNode task in (JsonArray)Farm["tasks"])
            {
                if ((string)task["textType"] == kind && Int(task["specific"]) == specific && Left(task["start"]) == 0)
                {
                    task["current"] = System.Math.Min(Int(task["goal"]), Int(task["current"]) + amount);
                }
            }
        }

        private JsonObject task__getTaskTimerCost(JsonObject data)
        {
            JsonObject task = Find("tasks", "task_id", Int(data["taskID"]));
            return task == null || Left(task["start"]) <= 0 ? null : new JsonObject { ["cost"] = SkipPrice(Left(task["start"])) };
        }

        /// <summary>A task still on its way comes at once for coins.</summary>
        private JsonObject task__skipTaskTimer(JsonObject data)
        {
            JsonObject cost = task__getTaskTimerCost(data);
            if (cost == null || Int(cost["cost"]) > Int(Player["coins"]))
            {
                return null;
            }
            Add(Player, "coins", -Int(cost["cost"]));
            Find("tasks", "task_id", Int(data["taskID"]))["start"] = Now;
            return Repeating(task__getCurrentTasks(data));
        }

        /// <summary>Drops a task; the next waiting task takes its place.</summary>
        private JsonObject task__skipTask(JsonObject data)
        {
            JsonObject task = Find("tasks", "task_id", Int(data["taskID"]));
            if (task == null)
            {
                return null;
            }
            Replace("tasks", task, "newTasks");
            return task__getCurrentTasks(data);
        }

        /// <summary>
        /// Pays a finished story quest's rewards (its taskDetails, matched by quest_id) once. The
        /// request names the story task's id; the answer names its quest_id, which the client
        /// matches.
        /// </summary>
        private JsonObject task__storyClaimReward(JsonObject data)
        {
            JsonObject quest = Find("storytasks", "id", Int(data["id"]));
            JsonObject reward = quest == null ? null : Find("taskDetails", "id", Int(quest["quest_id"]));
            if (reward == null || Int(quest["finished"]) != 1 || Int(quest["rewarded"]) == 1)
            {
                return null;
            }
            quest["rewarded"] = 1;
            JsonObject answer = new JsonObject { ["storyQuestID"] = Int(quest["quest_id"]) };
            Add(Player, "money", Int(reward["reward_money"]));
            Add(Player, "coins", Int(reward["reward_coins"]));
            AddPoints(Int(reward["reward_points"]));
            ChangeItems(answer, (JsonArray)reward["reward_items"]?.DeepClone() ?? new JsonArray());
            return Repeating(answer);
        }
    }
}
