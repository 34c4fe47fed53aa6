/*
 * Lists serial ports, opens the port named by the first argument, sends the second argument as a
 * command and prints as many reply lines as the third asks for.
 */
#:project ../src/Scom.csproj
// Usage: dotnet run example/Example.cs -- PORT COMMAND N
using System;
using Alsanex;

Scom scom = new Scom();
Console.WriteLine("Ports: " + string.Join(" ", scom.FindPort()));
if (!scom.PortOpen(args[0], 5000, 1000))
{
    Console.WriteLine("Cannot open " + args[0]);
    return 1;
}
foreach (string line in scom.WrCmdRda(int.Parse(args[2]), args[1]))
{
    Console.WriteLine(line);
}
scom.PortClose();
return 0;
