// The host's part: enrolls the finger indexes given, lists them and verifies the first.
using InteropWBFLibrary;

// The same bytes name the controller's user and, through ConvertSID2Identity below, the identity
// whose enrolled fingers are listed and verified.
byte[] sid = { 1, 2, 0, 0, 0, 0, 0, 5, 32, 0, 0, 0, 33, 2, 0, 0 };
var controller = new WBFController(sid, 1, 2);
IWBFController2 wbf = controller;
// Written by the TransactionUpdate handler each time an event arrives; the enroll loop reads it to
// know when a finger is done.
int lastCode = 0;
controller.Advise(new _IWBFControllerEvents_SinkHelper
{
    m_TestEventDelegate = () => Console.WriteLine("event TestEvent"),
    m_TransactionUpdateDelegate = (code, detail, text) => Console.WriteLine($"event TransactionUpdate {lastCode = code} {detail} {text}"),
});

Console.WriteLine($"InitializeSystem: {wbf.InitializeSystem()}");
wbf.Test();
uint count = 0;
string list = "";
Console.WriteLine($"GetSupportedSensors: {wbf.GetSupportedSensors(ref count, ref list)} {count} [{list}]");
// Only the first unit in the comma-separated sensor list is initialized and used for enrolling.
uint unit = uint.Parse(list.Split(',')[0]);
Console.WriteLine($"InitializeBioUnitID {unit}: {wbf.InitializeBioUnitID(unit)}");
object identity = null;
Console.WriteLine($"ConvertSID2Identity: {wbf.ConvertSID2Identity((uint)sid.Length, sid, ref identity)}");
uint[] fingers = args.Select(uint.Parse).ToArray();
foreach (uint finger in fingers)
{
    wbf.StartEnrollTransaction(finger, unit);
    // Each touch raises a TransactionUpdate event that sets lastCode. The loop keeps touching the
    // same finger until the event code is 2.
    do controller.Touch(finger); while (lastCode != 2);
}
Console.WriteLine($"GetSubFactorCount: {wbf.GetSubFactorCount(identity, unit, ref list)} [{list}]");
Console.WriteLine($"StartVerifyTransaction: {wbf.StartVerifyTransaction(identity)}");
// One touch ends the verify transaction. Its result comes back as a TransactionUpdate event, not
// as a return value.
controller.Touch(fingers[0]);
Console.WriteLine($"CloseSystem: {wbf.CloseSystem()}");
