/*
 * Checks the interop surface through reflection and through the event sink helper. IWBFController2
 * must declare 21 methods whose DispIds run from 1 in metadata order, and it must inherit
 * IWBFController. The sink helper must pass each event's arguments unchanged to the delegate set
 * for that event.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using InteropWBFLibrary;
using Xunit;

public class InteropTests
{
    [Fact]
    public void ControllerKeepsItsVtableOrderDispIdsAndBase()
    {
        // In declaration order, the members carry DispIds 1 to 21: a moved or renumbered one breaks the run.
        var methods = typeof(IWBFController2).GetMethods().OrderBy(m => m.MetadataToken).ToList();
        Assert.Equal(Enumerable.Range(1, 21), methods.Select(m => m.GetCustomAttribute<DispIdAttribute>().Value));
        // GetInterfaces also returns inherited interfaces, so this passes wherever IWBFController
        // sits in the base chain.
        Assert.Contains(typeof(IWBFController), typeof(IWBFController2).GetInterfaces());
    }

    [Fact]
    public void SinkHandsEachEventToItsDelegateWithTheSameValues()
    {
        var calls = new List<string>();
        _IWBFControllerEvents events = new _IWBFControllerEvents_SinkHelper
        {
            m_TestEventDelegate = () => calls.Add("TestEvent"),
            m_TransactionUpdateDelegate = (code, detail, text) => calls.Add($"{code} {detail} {text}"),
        };
        events.TestEvent();
        events.TransactionUpdate(7, -2, "finger placed");
        Assert.Equal(new[] { "TestEvent", "7 -2 finger placed" }, calls);

        // With no delegates set, both events must still be accepted; nothing is asserted, so this
        // part fails only if an exception is thrown.
        _IWBFControllerEvents unset = new _IWBFControllerEvents_SinkHelper();
        unset.TestEvent();
        unset.TransactionUpdate(1, 0, "");
    }
}
