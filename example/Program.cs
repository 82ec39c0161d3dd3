// The example host: does iikoFront's part for the plug-in and no more. Arguments: terminal name, restaurant name, department code.
using System;
using Resto.Front.Api;

// Log and Operations must be set before the plug-in is created: with Operations null its start
// fails, as the tests show.
PluginContext.Log = new ConsoleLog();
// Needs three arguments (terminal, restaurant, department code); fewer throw
// IndexOutOfRangeException.
PluginContext.Operations = new Host(args[0], args[1], args[2]);
using (new Plugin.EntryPoint())
{
    // Blocks until a console line is read; leaving the using block then disposes the plug-in,
    // which stops it.
    Console.ReadLine();
}

// The host's log: a console line a call, starting with its level.
public sealed class ConsoleLog : ILog
{
    public void Info(string message)
    {
        Console.WriteLine("Info " + message);
    }

    public void Warn(string message)
    {
        Console.WriteLine("Warn " + message);
    }

    public void Error(string message)
    {
        Console.WriteLine("Error " + message);
    }

    public void Error(string message, Exception exception)
    {
        // The exception's ToString gives its type, message and any stack trace, so one call can
        // span several lines.
        Console.WriteLine("Error " + message + " " + exception);
    }
}

/// <summary>
/// One object answers as the operation service, the terminal and the restaurant; both getters
/// return it.
/// </summary>
public sealed class Host : IOperationService, ITerminal, IRestaurant
{
    private readonly string terminalName;
    private readonly string restaurantName;

    public Host(string terminalName, string restaurantName, string departmentCode)
    {
        this.terminalName = terminalName;
        this.restaurantName = restaurantName;
        DepartmentCode = departmentCode;
    }

    /// <summary>
    /// A new Guid each run, so the terminal Id differs between runs.
    /// </summary>
    public Guid Id { get; } = Guid.NewGuid();

    string ITerminal.Name => terminalName;

    string IRestaurant.Name => restaurantName;

    public string DepartmentCode { get; }

    public ITerminal GetHostTerminal()
    {
        return this;
    }

    public IRestaurant GetHostRestaurant()
    {
        return this;
    }
}
