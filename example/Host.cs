/*
 * Starts the module, subscribes a console message to its shutdown event, requests a reboot through
 * the connector, then stops the module.
 */
#:project ../src/ctlrsvc/swup2/Ssm
using Ixvera.Ctlrsvc.Swup;

var module = new SwupSsm();
module.Start();
var swup = Connector.GetInstance().GetISwupSsm();
swup.OnPrepareForShutDownEventHandler += () => Console.WriteLine("SWUP: shutdown ahead");
swup.SystemReboot();
module.Stop();
