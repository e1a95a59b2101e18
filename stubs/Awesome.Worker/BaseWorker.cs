// Stand-in for Awesome.Worker, the worker base class that no registry serves: runs Elapsed() on a timer.
using System;
using System.Threading;
using Serilog;

namespace Awesome.Worker.Base;

public abstract class BaseWorker : IDisposable
{
    private readonly string _name;
    private readonly TimeSpan _interval;
    private readonly bool _runAtStart;
    private Timer _timer;

    protected BaseWorker(string name, TimeSpan interval, bool runAtStart, ILogger logger)
    {
        _name = name;
        _interval = interval;
        _runAtStart = runAtStart;
        Logger = logger;
    }

    public ILogger Logger { get; }

    public void Start()
    {
        if (_runAtStart)
        {
            Run();
        }

        _timer = new Timer(_ => Run(), null, _interval, _interval);
    }

    public abstract void Elapsed();

    public void Dispose() => _timer?.Dispose();

    private void Run()
    {
        try
        {
            Elapsed();
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "Ошибка в воркере {Name}: {ErrorMessage}", _name, ex.Message);
        }
    }
}
