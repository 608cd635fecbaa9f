// Usage: dotnet run --project example -- <agent url> <text>
using A2A;

// With no HttpClient passed, the client sends through the one static HttpClient that A2AClient
// shares between all such instances.
A2AClient client = new(new Uri(args[0]));
// Builds new params on every call, so each send carries a fresh GUID message id; the text comes
// from args[1].
MessageSendParams Message() => new() { Message = new() { MessageId = Guid.NewGuid().ToString(), Parts = [new TextPart { Text = args[1] }] } };
// Joins only the text parts and drops other part kinds; an empty list gives an empty string.
string Text(List<Part> parts) => string.Concat(parts.OfType<TextPart>().Select(p => p.Text));
// Chooses a line format by the event's runtime type; a message event falls to the last arm and
// prints only its kind.
string Describe(A2AEvent e) => e switch
{
    AgentTask t => $"{e.Kind} {t.Id} {t.Status.State}",
    TaskArtifactUpdateEvent a => $"{e.Kind} \"{Text(a.Artifact.Parts)}\"",
    TaskStatusUpdateEvent s => $"{e.Kind} {s.Status.State} final={s.Final}",
    _ => e.Kind,
};

// The cast throws InvalidCastException if the agent answers with a message rather than a task.
AgentTask task = (AgentTask)await client.SendMessageAsync(Message());
// [^1] is the last artifact, so the agent must return at least one; the ! only silences the null
// warning.
Console.WriteLine($"send: task {task.Id}, {task.Status.State}, artifact \"{Text(task.Artifacts![^1].Parts)}\"");

await foreach (A2AEvent e in client.SendMessageStreamingAsync(Message()))
{
    Console.WriteLine($"stream: {Describe(e)}");
}

// HistoryLength = 1 asks for a single history message, which [0] then reads.
AgentTask read = await client.GetTaskAsync(new TaskQueryParams { Id = task.Id, HistoryLength = 1 });
Console.WriteLine($"get: {read.Status.State}, last message \"{Text(read.History![0].Parts)}\"");

TaskPushNotificationConfig set = await client.SetPushNotificationAsync(new() { TaskId = task.Id, PushNotificationConfig = new() { Url = "http://127.0.0.1:9/notify" } });
Console.WriteLine($"push set: {set.PushNotificationConfig.Id}");
// Looks the config up by the id the agent assigned in the set reply.
TaskPushNotificationConfig got = await client.GetPushNotificationAsync(new() { Id = task.Id, PushNotificationConfigId = set.PushNotificationConfig.Id });
Console.WriteLine($"push get: {got.PushNotificationConfig.Url}");
Console.WriteLine($"push list: {(await client.ListPushNotificationAsync(new() { Id = task.Id })).Count} config(s)");
await client.DeletePushNotificationAsync(new() { Id = task.Id });
Console.WriteLine("push delete: done");

await foreach (A2AEvent e in client.SubscribeToTaskAsync(new() { Id = task.Id }))
{
    Console.WriteLine($"resubscribe: {Describe(e)}");
}

Console.WriteLine($"cancel: {(await client.CancelTaskAsync(new() { Id = task.Id })).Status.State}");
try
{
    // A second cancel is expected to fail; InvalidOperationException is what GetResult throws for
    // a JSON-RPC error reply, and its message carries the code and text.
    await client.CancelTaskAsync(new() { Id = task.Id });
}
catch (InvalidOperationException e)
{
    Console.WriteLine($"cancel again: {e.Message}");
}
