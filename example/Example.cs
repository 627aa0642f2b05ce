// Plays the desktop client's part, which reaches KRlMedio through COM: it creates the class, logs in
// and calls each member once.
// Start: mono Example.exe <host> <port> <user>
using System;
using System.Linq;
using KRlMedioBD;

static class Example
{
    /// <summary>
    /// Formats a result for the console. Nested object[] values print recursively in braces, so {1,
    /// "two"} prints as "{1, two}". DBNull prints as the word DBNull so it can be told apart from
    /// an empty string. A null is neither, and Convert.ToString(object) turns it into an empty
    /// string.
    /// </summary>
    static string Show(object value) => value is object[] items ? "{" + string.Join(", ", items.Select(Show)) + "}" : value is DBNull ? "DBNull" : Convert.ToString(value);

    static int Main(string[] args)
    {
        var medio = new KRlMedio();
        // Host and port come from the first two arguments. The user name comes from the third, so
        // the program needs all three.
        medio.Set_Appserver(args[0], args[1]);
        object dataOut;
        string error;
        int login = medio.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
        Console.WriteLine("ProgramLogin: " + login + " " + error);
        // A refused login returns 1. The run stops there with exit code 1, because the calls below
        // need an accepted login in the session.
        if (login == 1)
            return 1;

        Console.WriteLine("BuscarFechaServidor: " + medio.BuscarFechaServidor());
        object providers = medio.AS_GetProviderNames();
        Console.WriteLine("AS_GetProviderNames: " + Show(providers));
        // The later AS_* calls use the first provider name the server reports, so the server needs
        // at least one provider or this indexing throws.
        string provider = (string)((object[])providers)[0];
        // ownerData is passed by ref through every AS_* call below, so whatever one call leaves in
        // it is what the next one sends.
        object ownerData = "owner";
        Console.WriteLine("AS_GetParams: " + Show(medio.AS_GetParams(provider, ref ownerData)));
        int count;
        object parameters = new object[] { 1, "two" };
        Console.WriteLine("AS_GetRecords: " + Show(medio.AS_GetRecords(provider, -1, out count, 0, "select", ref parameters, ref ownerData)) + " RecsOut " + count);
        Console.WriteLine("AS_DataRequest: " + Show(medio.AS_DataRequest(provider, new object[] { "data" })));
        Console.WriteLine("AS_RowRequest: " + Show(medio.AS_RowRequest(provider, "row", 1, ref ownerData)));
        Console.WriteLine("AS_ApplyUpdates: " + Show(medio.AS_ApplyUpdates(provider, "delta", 0, out count, ref ownerData)) + " ErrorCount " + count);
        object command = new object[] { "param" };
        medio.AS_Execute(provider, "execute", ref command, ref ownerData);
        // command is printed after the call so the output shows what AS_Execute left in the ref
        // argument.
        Console.WriteLine("AS_Execute: " + Show(command));
        Console.WriteLine("Generic: " + medio.Generic(new object[] { "generic", 2 }, out dataOut) + " " + Show(dataOut));
        Console.WriteLine("EjecutarSQL: " + medio.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error) + " " + Show(dataOut) + " '" + error + "'");
        medio.BuscarPathProgramaArreglo(new object[] { "program" }, "params", "type", "user", out dataOut);
        Console.WriteLine("BuscarPathProgramaArreglo: " + Show(dataOut));
        Console.WriteLine("GenerarRMT: " + medio.GenerarRMT(new object[] { 1, 2, 3 }));
        medio.AsignaEmpresa(new object[] { "company" });
        Console.WriteLine("AsignaEmpresa: done");
        medio.ActualizarSalidas("PROGRAM");
        Console.WriteLine("ActualizarSalidas: done");
        // After Dispose, further calls on medio fail with a COMException.
        medio.Dispose();
        return 0;
    }
}
