/*
 * Checks the event buffer through IBuffer: handlers subscribe per key, Notify calls them with an
 * optional value, and Unsubscribe or UnsubscribeAll removes them. Every handler appends to the
 * shared received list, so a single assertion checks both which calls happened and their order.
 * xUnit builds a new class instance for each test, so received starts empty each time.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class BufferTests
{
    private readonly List<object> received = new List<object>();

    private void OnEvent(object value)
    {
        received.Add(value);
    }

    [Fact]
    public void HandlersByMethodGroupAndLambdaAreCalledUntilUnsubscribed()
    {
        IBuffer buffer = new Buffer();
        buffer.Subscribe(keyEvents.on_StepComplete, OnEvent);
        buffer.Subscribe(keyEvents.on_StepComplete, (value) => received.Add("lambda " + value));
        // Only this handler is kept in a variable, because Unsubscribe takes it by ref; the method
        // group and the lambda have no reference to pass.
        Delegate handler = new MethodContainer(value => received.Add("removable " + value));
        buffer.Subscribe(keyEvents.on_StepComplete, handler);

        buffer.Notify(keyEvents.on_StepComplete, 1);
        buffer.Unsubscribe(keyEvents.on_StepComplete, ref handler);
        // Sent after the removal, so "removable 2" must not appear in received.
        buffer.Notify(keyEvents.on_StepComplete, 2);
        // Nothing subscribes to on_GameOver, so this Notify adds nothing to received.
        buffer.Notify(keyEvents.on_GameOver);

        Assert.Equal(new object[] { 1, "lambda 1", "removable 1", 2, "lambda 2" }, received);
    }

    [Fact]
    public void UnsubscribeAllSilencesOnlyThatKey()
    {
        IBuffer buffer = new Buffer();
        buffer.Subscribe(keyEvents.on_StepComplete, OnEvent);
        buffer.Subscribe(keyEvents.on_GameOver, OnEvent);

        buffer.UnsubscribeAll(keyEvents.on_StepComplete);
        buffer.Notify(keyEvents.on_StepComplete, 1);
        buffer.Notify(keyEvents.on_GameOver, 2);

        Assert.Equal(new object[] { 2 }, received);
    }
}
