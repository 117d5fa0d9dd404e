// STAND-IN FOR sqlcmd: no registry here serves SQL Server's sqlcmd tool. This small replacement takes
// only the options that the installer passes (-S, -d, -U, -P, -E, -i, -b, -r1): it reads the file,
// splits it into batches at lines that hold only GO, sends each batch through
// System.Data.SqlClient and prints the server's messages as sqlcmd does. The wrapper script
// "sqlcmd" beside it runs it under mono and is what PATH finds.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;

namespace SqlCmdStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            var opciones = new Dictionary<string, string>();
            for (int i = 0; i < args.Length; i++)
            {
                bool conValor = "-S -d -U -P -i".Contains(args[i]) && i + 1 < args.Length;
                opciones[args[i]] = conValor ? args[++i] : "";
            }

            var csb = new SqlConnectionStringBuilder { DataSource = opciones["-S"] };
            if (opciones.ContainsKey("-d")) csb.InitialCatalog = opciones["-d"];
            if (opciones.ContainsKey("-E")) csb.IntegratedSecurity = true;
            else
            {
                csb.UserID = opciones["-U"];
                csb.Password = opciones["-P"];
            }
            TextWriter mensajes = opciones.ContainsKey("-r1") ? Console.Error : Console.Out;

            int salida = 0;
            try
            {
                using (var conexion = new SqlConnection(csb.ConnectionString))
                {
                    conexion.Open();
                    string[] lotes = Regex.Split(File.ReadAllText(opciones["-i"]), @"^[ \t]*GO[ \t]*\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                    foreach (string lote in lotes)
                    {
                        if (lote.Trim().Length == 0) continue;
                        try
                        {
                            using (var comando = new SqlCommand(lote, conexion))
                            {
                                int filas = comando.ExecuteNonQuery();
                                if (filas >= 0) Console.WriteLine("\n(" + filas + " rows affected)");
                            }
                        }
                        catch (SqlException ex)
                        {
                            Escribir(mensajes, ex);
                            salida = 1;
                            if (opciones.ContainsKey("-b")) return 1;
                        }
                    }
                }
            }
            catch (SqlException ex)
            {
                Escribir(mensajes, ex);
                return 1;
            }
            catch (Exception ex)
            {
                mensajes.WriteLine("Sqlcmd: Error: " + ex.Message);
                return 1;
            }
            return opciones.ContainsKey("-b") ? salida : 0;
        }

        static void Escribir(TextWriter mensajes, SqlException ex)
        {
            foreach (SqlError error in ex.Errors)
            {
                mensajes.WriteLine("Msg " + error.Number + ", Level " + error.Class + ", State " + error.State + ", Server " + error.Server + ", Line " + error.LineNumber);
                mensajes.WriteLine(error.Message);
            }
        }
    }
}
