/*
 * Debounces values: each set of Value stores the value and restarts a timer, and only the latest
 * value reaches ValueUpdated once the timer runs out with no newer set. The lock guards the value
 * and timer shared between the setter and the timer thread. DebouncerCallback wraps this so
 * callers pass a plain async function and call Invoke.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using Microsoft.AspNetCore.Components;

namespace Evberel.Components.Client;

public class Debouncer<
T> {
    private readonly int _debounceTime;
    private Timer? _timer;
    private T? _value;
    private readonly object _lock = new();

    private void UnsetTimer () {
        if (_timer is not null) {
            _timer.Enabled = false;
            _timer.Elapsed -= TimerTicked;
            _timer.Dispose();
            _timer = null;
        }
    }

    private void SetTimer () {
        _timer = new Timer(_debounceTime);
        _timer.Elapsed += TimerTicked;
        _timer.Enabled = true;
        _timer.Start();
    }

    private void TimerTicked (object sender, EventArgs e) {
        T? value;
        lock (_lock) {
            // Drops a tick from a timer that a later set already replaced, since its Elapsed event
            // may be queued on a thread-pool thread.
            if (!ReferenceEquals (sender, _timer)) {
                return;
            }
            // Removing the timer on its first tick makes it fire only once, even though it would
            // otherwise repeat.
            UnsetTimer();
            value = _value;
        }

        // Runs outside the lock so a slow callback never holds up new sets; the returned task is
        // not awaited.
        ValueUpdated.InvokeAsync (value);
    }

    public Debouncer (int debounceTime = DebouncerExtensions.DefaultDebouncerTimer) {
        _debounceTime = debounceTime;
    }

    public EventCallback<T> ValueUpdated;

    public T Value {
        get => _value;
        set {
            lock (_lock) {
                _value = value;

                UnsetTimer();
                SetTimer();
            }
        }
    }
}
public class DebouncerCallback<T> {
    private readonly Debouncer<T> _debouncer;

    public DebouncerCallback (Func<T, Task> callback, int debouncerTimer = DebouncerExtensions.DefaultDebouncerTimer) {
        _debouncer =
            new Debouncer<T> (debounceTime: debouncerTimer) { ValueUpdated = new EventCallbackFactory().Create<T> (this, value => callback (value)) };
    }

    public void Invoke (T value) {
        _debouncer.Value = value;
    }
}
