using System;

/// <summary>
/// Шина событий: подписчики по ключу keyEvents получают значение, переданное в Notify.
/// </summary>
public interface IBuffer
{
    void Notify(keyEvents key, object value = null);

    void Subscribe(keyEvents key, Delegate delegeteChanged);

    void Subscribe(keyEvents key, MethodContainer delegeteChanged);

    void Unsubscribe(keyEvents key, ref Delegate deleteChange);

    void UnsubscribeAll(keyEvents key);
}
