// Does what a COM client of KNmNccon does: dotnet run -- HOST PORT USER [PASSWORD]
using System;
using System.Linq;
using KNmNcconBD;

// Flattens nested object[] into bracketed lists, e.g. { "a", { 1, 2 } } gives "[a, [1, 2]]"; any
// other value goes through string concatenation, so null prints as empty.
static string Text(object value) => value is object[] items ? "[" + string.Join(", ", items.Select(Text)) + "]" : value + "";

var proxy = new KNmNccon();
proxy.Set_Appserver(args[0], args[1]);
// The password is optional and is sent as "" when absent.
int login = proxy.ProgramLogin(new object[] { args[2], args.Length > 3 ? args[3] : "" }, out object user, out string error);
Console.WriteLine("ProgramLogin: " + login + " " + Text(user) + " " + error);
if (login == 1)
    return 1;
proxy.AsignaEmpresa(new object[] { "EMP01" });
Console.WriteLine("BuscarFechaServidor: " + proxy.BuscarFechaServidor());
object parameters = new object[] { "P1", 10 }, ownerData = null;
object records = proxy.AS_GetRecords("dspEmpleados", -1, out int recsOut, 0, "select * from empleados", ref parameters, ref ownerData);
Console.WriteLine("AS_GetRecords: " + Text(records) + " RecsOut " + recsOut);
int sql = proxy.EjecutarSQL(new object[] { "update empleados set activo = 1", 1 }, out object rows, out error);
Console.WriteLine("EjecutarSQL: " + sql + " " + Text(rows) + " " + error);
proxy.Dispose();
return 0;
