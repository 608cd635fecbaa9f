/*
 * Exercises the A2A client end to end against the echo agent. The fixture starts that agent once,
 * on a free loopback port, and shares it across the class, so each test makes its own task and
 * checks only that task. Calls go over real HTTP and JSON-RPC, except in the last test, where a
 * fixed-response handler answers in place of the network. The tests also check that JSON-RPC
 * errors, in plain and in streamed replies, and HTTP error statuses reach the caller as
 * exceptions.
 */
using System.Net;
using System.Text;
using EchoAgent;
using Microsoft.AspNetCore.Builder;

namespace A2A.Tests;

/// <summary>Runs the stand-in agent in-process on a free loopback port.</summary>
public sealed class EchoAgentFixture : IAsyncLifetime
{
    private WebApplication? _app;

    public Uri Url { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        // Port 0 lets the OS choose a free port, and the bound address is only known from Urls
        // once StartAsync has run, so Url is read after it.
        _app = EchoAgentApp.Build(["--urls", "http://127.0.0.1:0"]);
        await _app.StartAsync();
        Url = new Uri(_app.Urls.First() + "/");
    }

    public async Task DisposeAsync() => await _app!.DisposeAsync();
}

/// <summary>
/// xUnit builds one EchoAgentFixture for the whole class but a new class instance, and so a new
/// client, for each test.
/// </summary>
public class A2AClientTests(EchoAgentFixture agent) : IClassFixture<EchoAgentFixture>
{
    private readonly A2AClient _client = new(agent.Url);

    /// <summary>
    /// With taskId null the agent opens a new task, and with an id the message joins that task.
    /// Each message gets a fresh MessageId.
    /// </summary>
    private static MessageSendParams Message(string text, string? taskId = null) =>
        new() { Message = new() { MessageId = Guid.NewGuid().ToString(), TaskId = taskId, Parts = [new TextPart { Text = text }] } };

    /// <summary>
    /// Fails the test unless the reply is a task rather than a bare message.
    /// </summary>
    private async Task<AgentTask> NewTaskAsync(string text = "hello") =>
        Assert.IsType<AgentTask>(await _client.SendMessageAsync(Message(text)));

    [Fact]
    public async Task SendMessage_ReturnsTheTaskWithTheEcho()
    {
        AgentTask task = await NewTaskAsync();

        // The agent echoes before it replies, so the task is already input-required, with one
        // artifact and the user's message followed by the agent's.
        Assert.Equal(TaskState.InputRequired, task.Status.State);
        Assert.Equal("echo: hello", Assert.IsType<TextPart>(Assert.Single(task.Artifacts!).Parts[0]).Text);
        Assert.Equal([MessageRole.User, MessageRole.Agent], task.History!.Select(m => m.Role));

        // A second message on the same task adds another user and agent pair, so the history holds
        // 2 + 2 = 4 entries.
        AgentTask next = Assert.IsType<AgentTask>(await _client.SendMessageAsync(Message("again", task.Id)));
        Assert.Equal(task.Id, next.Id);
        Assert.Equal(4, next.History!.Count);
    }

    [Fact]
    public async Task SendMessageStreaming_YieldsTaskArtifactAndFinalStatus()
    {
        List<A2AEvent> events = [];
        await foreach (A2AEvent e in _client.SendMessageStreamingAsync(Message("hi")))
        {
            events.Add(e);
        }

        Assert.Equal(3, events.Count);
        // The first event is a copy of the task taken before the echo, so it still shows
        // submitted, while the final status event shows input-required.
        AgentTask task = Assert.IsType<AgentTask>(events[0]);
        Assert.Equal(TaskState.Submitted, task.Status.State);
        TaskArtifactUpdateEvent artifact = Assert.IsType<TaskArtifactUpdateEvent>(events[1]);
        Assert.Equal(task.Id, artifact.TaskId);
        Assert.Equal("echo: hi", Assert.IsType<TextPart>(artifact.Artifact.Parts[0]).Text);
        TaskStatusUpdateEvent status = Assert.IsType<TaskStatusUpdateEvent>(events[2]);
        Assert.True(status.Final);
        Assert.Equal(TaskState.InputRequired, status.Status.State);
    }

    [Fact]
    public async Task GetTask_CutsTheHistoryToTheGivenLength()
    {
        AgentTask task = await NewTaskAsync();

        // The agent drops entries from the front until one is left, so the entry kept is the
        // latest, the agent's reply.
        AgentTask read = await _client.GetTaskAsync(new TaskQueryParams { Id = task.Id, HistoryLength = 1 });

        Assert.Equal(task.Id, read.Id);
        Assert.Equal(MessageRole.Agent, Assert.Single(read.History!).Role);
    }

    [Fact]
    public async Task CancelTask_ReturnsTheCanceledTask()
    {
        AgentTask task = await NewTaskAsync();

        // The task is input-required, which is not a final state, so the agent lets it be
        // canceled.
        AgentTask canceled = await _client.CancelTaskAsync(new TaskIdParams { Id = task.Id });

        Assert.Equal(task.Id, canceled.Id);
        Assert.Equal(TaskState.Canceled, canceled.Status.State);
    }

    [Fact]
    public async Task PushNotificationConfigs_SetGetListDelete()
    {
        AgentTask task = await NewTaskAsync();

        // No Id is given, so the id asserted below is one the agent made. The URL is only stored
        // and never called.
        TaskPushNotificationConfig set = await _client.SetPushNotificationAsync(new TaskPushNotificationConfig
        {
            TaskId = task.Id,
            PushNotificationConfig = new() { Url = "http://127.0.0.1:9/notify", Token = "t" },
        });
        Assert.Equal(task.Id, set.TaskId);
        Assert.NotNull(set.PushNotificationConfig.Id);

        TaskPushNotificationConfig got = await _client.GetPushNotificationAsync(new GetTaskPushNotificationConfigParams { Id = task.Id, PushNotificationConfigId = set.PushNotificationConfig.Id });
        Assert.Equal("http://127.0.0.1:9/notify", got.PushNotificationConfig.Url);
        Assert.Equal("t", got.PushNotificationConfig.Token);

        List<TaskPushNotificationConfig> list = await _client.ListPushNotificationAsync(new TaskIdParams { Id = task.Id });
        Assert.Equal(set.PushNotificationConfig.Id, Assert.Single(list).PushNotificationConfig.Id);

        // Delete takes only the task id and removes every config of that task, so the list then
        // comes back empty.
        await _client.DeletePushNotificationAsync(new TaskIdParams { Id = task.Id });
        Assert.Empty(await _client.ListPushNotificationAsync(new TaskIdParams { Id = task.Id }));
    }

    [Fact]
    public async Task SubscribeToTask_YieldsTheTaskAndItsStatus()
    {
        // Resubscribing yields the current task and then exactly one final status update.
        AgentTask task = await NewTaskAsync();

        List<A2AEvent> events = [];
        await foreach (A2AEvent e in _client.SubscribeToTaskAsync(new TaskIdParams { Id = task.Id }))
        {
            events.Add(e);
        }

        Assert.Equal(task.Id, Assert.IsType<AgentTask>(events[0]).Id);
        TaskStatusUpdateEvent status = Assert.IsType<TaskStatusUpdateEvent>(Assert.Single(events.Skip(1)));
        Assert.True(status.Final);
        Assert.Equal(TaskState.InputRequired, status.Status.State);
    }

    [Fact]
    public async Task JsonRpcErrors_ReachTheCallerForPlainAndStreamedCalls()
    {
        // A missing task gives JSON-RPC error -32001. In a plain reply it arrives as the
        // response's error object, and in a stream as the only SSE event; the client raises both
        // as InvalidOperationException.
        var plain = await Assert.ThrowsAsync<InvalidOperationException>(() => _client.GetTaskAsync(new TaskQueryParams { Id = "missing" }));
        Assert.Contains("-32001", plain.Message);

        var streamed = await Assert.ThrowsAsync<InvalidOperationException>(async () =>
        {
            await foreach (A2AEvent _ in _client.SubscribeToTaskAsync(new TaskIdParams { Id = "missing" }))
            {
            }
        });
        Assert.Contains("Task not found", streamed.Message);
    }

    [Fact]
    public async Task HttpErrorStatus_Throws()
    {
        // The agent maps only POST /, so /missing gets an HTTP error status before any JSON-RPC
        // happens, and the client throws HttpRequestException.
        A2AClient client = new(new Uri(agent.Url, "missing"));

        await Assert.ThrowsAsync<HttpRequestException>(() => client.GetTaskAsync(new TaskQueryParams { Id = "t" }));
    }

    [Fact]
    public async Task GetTask_RefusesANonTaskResult()
    {
        // A well-formed response whose result is a push config rather than a task, so the client
        // must refuse it by its shape, since there is no JSON-RPC error to go on.
        const string Config = """{"jsonrpc":"2.0","id":"1","result":{"taskId":"t","pushNotificationConfig":{"url":"u"}}}""";
        A2AClient client = new(agent.Url, new HttpClient(new FixedResponseHandler(Config)));

        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => client.GetTaskAsync(new TaskQueryParams { Id = "t" }));
        Assert.Equal($"Invalid response for {A2AMethods.TasksGet}.", error.Message);
    }

    /// <summary>
    /// Answers every request with the same 200 JSON body without touching the network, so agent.Url
    /// serves only as a base address in that test.
    /// </summary>
    private sealed class FixedResponseHandler(string json) : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(json, Encoding.UTF8, "application/json") });
    }
}
