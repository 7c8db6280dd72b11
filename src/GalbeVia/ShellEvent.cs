/*
 * Keeps the MethodContainer subscribers for one keyEvents value and combines them into a single
 * multicast delegate, which NotifyAll invokes with one value. AddSubscribe skips a delegate
 * already in the list. The list mirrors what was combined into changed, which lets DelAllSubscribe
 * remove each subscriber before clearing.
 */
using System.Collections.Generic;

namespace GalbeVia
{
    public class ShellEvent
    {
        MethodContainer changed;
        List<MethodContainer> delegates = new List<MethodContainer>();
        keyEvents nameEvent;
        static MethodContainer gx;

        public ShellEvent(keyEvents keyEvent)
        {
            this.nameEvent = keyEvent;
            // Starts with an empty handler so NotifyAll can invoke changed without a null check,
            // even when nobody has subscribed.
            this.changed = delegate(object a) { };
        }

        public void AddSubscribe(System.Delegate delegeteChanged)
        {
            if (this.delegates == null) this.delegates = new List<MethodContainer>();

            // IndexOf uses delegate equality, so subscribing the same method on the same target
            // twice is ignored.
            if (this.delegates.IndexOf(delegeteChanged as MethodContainer) == -1)
            {
                this.changed += delegeteChanged as MethodContainer;
                this.delegates.Add(delegeteChanged as MethodContainer);
            }
        }

        public void DelSubscribe(System.Delegate delegeteChanged)
        {
            this.changed -= delegeteChanged as MethodContainer;
            this.delegates.Remove(delegeteChanged as MethodContainer);
        }

        public void DelAllSubscribe()
        {
            foreach (MethodContainer delegeteMethod in this.delegates)
            {
                this.changed -= delegeteMethod;
            }

            this.delegates.Clear();
        }

        public void NotifyAll(object value)
        {
            this.changed(value);
        }
    }
}
