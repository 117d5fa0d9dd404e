// STAND-IN FOR SQL SERVER: no SQL Server can be had on this machine. This is a small TDS listener on
// a loopback port, written from what the installer and stubs/sqlcmd send through
// System.Data.SqlClient, that lets their own code run. It is not a database engine: each batch is
// parsed with ScriptDom, a syntax error is answered as an ERROR token, and the statements the
// installer sends are answered from the stand-in's own state (the server date, the rows kept for
// DB_SISVAL_ETL.DBO.LANVANIA_INSTALL and the top versions computed from them). Any other
// statement that parses is acknowledged with DONE.
// The kept rows are also appended to a data file, so that they outlive the process as a server's do.
// Usage: mono SqlServer.exe <port> <data file> <login>:<clave> [<login>:<clave> ...]
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        const string Servidor = "localhost";
        static readonly Dictionary<string, string> logins = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // The rows of LANVANIA_INSTALL, one dictionary of column values a row.
        static readonly List<Dictionary<string, object>> filasInstall = new List<Dictionary<string, object>>();
        static readonly byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static string archivoDatos;

        static void Main(string[] args)
        {
            archivoDatos = args[1];
            if (File.Exists(archivoDatos))
            {
                foreach (string linea in File.ReadAllLines(archivoDatos))
                {
                    filasInstall.Add(linea.Split('\t').ToDictionary(c => c.Substring(0, c.IndexOf('=')), c => (object)c.Substring(c.IndexOf('=') + 1), StringComparer.OrdinalIgnoreCase));
                }
            }
            foreach (string login in args.Skip(2))
            {
                logins[login.Substring(0, login.IndexOf(':'))] = login.Substring(login.IndexOf(':') + 1);
            }
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                TcpClient cliente = listener.AcceptTcpClient();
                new Thread(() => Atender(cliente)) { IsBackground = true }.Start();
            }
        }

        static void Atender(TcpClient cliente)
        {
            using (cliente)
            using (NetworkStream red = cliente.GetStream())
            {
                try
                {
                    byte tipo;
                    byte[] mensaje;
                    while ((mensaje = LeerMensaje(red, out tipo)) != null)
                    {
                        switch (tipo)
                        {
                            // The prelogin answer declares encryption not supported, whereas a
                            // real SQL Server supports it.
                            case 0x12: Enviar(red, PreLogin()); break;
                            case 0x10: if (!Login(red, mensaje)) return; break;
                            case 0x01: Enviar(red, Lote(Encoding.Unicode.GetString(mensaje, SaltarEncabezados(mensaje), mensaje.Length - SaltarEncabezados(mensaje)), new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase))); break;
                            // Only sp_executesql is served here. A real server runs any stored
                            // procedure it has.
                            case 0x03: Enviar(red, Rpc(mensaje)); break;
                            // An attention message is answered with DONE at once and cancels
                            // nothing. A real server stops the running request.
                            case 0x06: Enviar(red, Done(0x20, 0)); break;
                            default: Enviar(red, Error(4002, 1, 16, "Unsupported TDS message type " + tipo, 1, Done(0x02, 0))); break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (!(ex is IOException)) Console.Error.WriteLine(ex.Message);
                }
            }
        }

        // A TDS message is one or more packets of an 8-byte header; status bit 0x01 marks the last.
        static byte[] LeerMensaje(Stream red, out byte tipo)
        {
            var cuerpo = new MemoryStream();
            tipo = 0;
            byte estado = 0;
            while ((estado & 0x01) == 0)
            {
                byte[] cabecera = LeerExacto(red, 8);
                if (cabecera == null) return null;
                tipo = cabecera[0];
                estado = cabecera[1];
                byte[] datos = LeerExacto(red, ((cabecera[2] << 8) | cabecera[3]) - 8);
                if (datos == null) return null;
                cuerpo.Write(datos, 0, datos.Length);
            }
            return cuerpo.ToArray();
        }

        static byte[] LeerExacto(Stream red, int largo)
        {
            var buffer = new byte[largo];
            for (int leidos = 0, n; leidos < largo; leidos += n)
            {
                if ((n = red.Read(buffer, leidos, largo - leidos)) == 0) return null;
            }
            return buffer;
        }

        static void Enviar(Stream red, byte[] datos)
        {
            const int maximo = 4096 - 8;
            int posicion = 0;
            do
            {
                int parte = Math.Min(maximo, datos.Length - posicion);
                bool ultimo = posicion + parte >= datos.Length;
                var paquete = new byte[parte + 8];
                paquete[0] = 0x04;
                paquete[1] = (byte)(ultimo ? 0x01 : 0x00);
                paquete[2] = (byte)((parte + 8) >> 8);
                paquete[3] = (byte)(parte + 8);
                paquete[6] = 1;
                Buffer.BlockCopy(datos, posicion, paquete, 8, parte);
                red.Write(paquete, 0, paquete.Length);
                posicion += parte;
            } while (posicion < datos.Length);
            red.Flush();
        }

        // PRELOGIN answer: VERSION, ENCRYPTION = not supported, INSTOPT, THREADID, MARS off.
        static byte[] PreLogin()
        {
            byte[][] opciones = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            var salida = new BinaryWriter(new MemoryStream());
            int posicion = opciones.Length * 5 + 1;
            for (int i = 0; i < opciones.Length; i++)
            {
                salida.Write((byte)i);
                salida.Write(new[] { (byte)(posicion >> 8), (byte)posicion, (byte)0, (byte)opciones[i].Length });
                posicion += opciones[i].Length;
            }
            salida.Write((byte)0xFF);
            foreach (byte[] opcion in opciones) salida.Write(opcion);
            return ((MemoryStream)salida.BaseStream).ToArray();
        }

        static bool Login(Stream red, byte[] login)
        {
            string usuario = CadenaLogin(login, 40);
            byte[] clave = new byte[BitConverter.ToUInt16(login, 46) * 2];
            Buffer.BlockCopy(login, BitConverter.ToUInt16(login, 44), clave, 0, clave.Length);
            for (int i = 0; i < clave.Length; i++)
            {
                int b = clave[i] ^ 0xA5;
                clave[i] = (byte)(((b & 0x0F) << 4) | (b >> 4));
            }
            // An integrated-security login is accepted here without any SSPI exchange, unlike SQL
            // Server, which authenticates the Windows account.
            bool sspi = BitConverter.ToUInt16(login, 80) > 0;
            string claveEsperada;
            if (!sspi && !(logins.TryGetValue(usuario, out claveEsperada) && claveEsperada == Encoding.Unicode.GetString(clave)))
            {
                Enviar(red, Error(18456, 1, 14, "Login failed for user '" + usuario + "'.", 1, Done(0x02, 0), true));
                return false;
            }

            string baseDatos = CadenaLogin(login, 68);
            var salida = new MemoryStream();
            // Any database name is accepted without a check. SQL Server fails the login when the
            // database does not exist.
            Escribir(salida, EnvChange(1, baseDatos.Length > 0 ? baseDatos : "master", "master"));
            // The default collation, which the client writes into its string parameters.
            Escribir(salida, Token(0xE3, new byte[] { 7, 5 }.Concat(collation).Concat(new byte[] { 0 }).ToArray()));
            var ack = new BinaryWriter(new MemoryStream());
            ack.Write((byte)0x01);
            ack.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            ack.Write(BVarChar("SQL Server stand-in"));
            ack.Write(new byte[] { 16, 0, 0, 0 });
            Escribir(salida, Token(0xAD, ((MemoryStream)ack.BaseStream).ToArray()));
            Escribir(salida, Done(0x00, 0));
            Enviar(red, salida.ToArray());
            return true;
        }

        static string CadenaLogin(byte[] login, int posicion)
        {
            return Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, posicion), BitConverter.ToUInt16(login, posicion + 2) * 2);
        }

        static int SaltarEncabezados(byte[] mensaje)
        {
            return BitConverter.ToInt32(mensaje, 0);
        }

        // RPC: sp_executesql (procedure id 10) with @stmt, @params and the values of its parameters.
        static byte[] Rpc(byte[] mensaje)
        {
            var lector = new BinaryReader(new MemoryStream(mensaje));
            lector.BaseStream.Position = SaltarEncabezados(mensaje);
            ushort nombreLargo = lector.ReadUInt16();
            string procedimiento = nombreLargo == 0xFFFF ? "#" + lector.ReadUInt16() : Encoding.Unicode.GetString(lector.ReadBytes(nombreLargo * 2));
            lector.ReadUInt16();
            var valores = new List<KeyValuePair<string, object>>();
            while (lector.BaseStream.Position < lector.BaseStream.Length)
            {
                string nombre = Encoding.Unicode.GetString(lector.ReadBytes(lector.ReadByte() * 2));
                lector.ReadByte();
                valores.Add(new KeyValuePair<string, object>(nombre, LeerValor(lector)));
            }
            if ((procedimiento != "#10" && !procedimiento.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)) || valores.Count == 0)
            {
                return Error(2812, 62, 16, "Could not find stored procedure '" + procedimiento + "'.", 1, Done(0x02, 0));
            }
            var parametros = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var valor in valores.Skip(2)) parametros[valor.Key] = valor.Value;
            return Lote((string)valores[0].Value, parametros);
        }

        static object LeerValor(BinaryReader lector)
        {
            byte tipo = lector.ReadByte();
            switch (tipo)
            {
                case 0x26: // INTN
                    lector.ReadByte();
                    byte largoEntero = lector.ReadByte();
                    return largoEntero == 0 ? null : largoEntero == 8 ? lector.ReadInt64() : largoEntero == 4 ? lector.ReadInt32() : largoEntero == 2 ? lector.ReadInt16() : (object)lector.ReadByte();
                case 0x6F: // DATETIMN
                    lector.ReadByte();
                    if (lector.ReadByte() == 0) return null;
                    int dias = lector.ReadInt32();
                    uint tics = lector.ReadUInt32();
                    return new DateTime(1900, 1, 1).AddDays(dias).AddMilliseconds(tics * 10 / 3.0);
                case 0xE7: // NVARCHAR
                case 0xA7: // VARCHAR
                    ushort maximo = lector.ReadUInt16();
                    lector.ReadBytes(5);
                    byte[] texto;
                    if (maximo == 0xFFFF)
                    {
                        if (lector.ReadUInt64() == ulong.MaxValue) return null;
                        var partes = new MemoryStream();
                        for (uint parte; (parte = lector.ReadUInt32()) > 0;) partes.Write(lector.ReadBytes((int)parte), 0, (int)parte);
                        texto = partes.ToArray();
                    }
                    else
                    {
                        ushort largo = lector.ReadUInt16();
                        if (largo == 0xFFFF) return null;
                        texto = lector.ReadBytes(largo);
                    }
                    return tipo == 0xE7 ? Encoding.Unicode.GetString(texto) : Encoding.Default.GetString(texto);
                default:
                    throw new NotSupportedException("TDS type 0x" + tipo.ToString("X2"));
            }
        }

        // One batch: parsed with ScriptDom, then each statement answered in turn.
        static byte[] Lote(string texto, Dictionary<string, object> parametros)
        {
            IList<ParseError> errores;
            var script = new TSql160Parser(true).Parse(new StringReader(texto), out errores) as TSqlScript;
            if (errores.Count > 0)
            {
                // Every parse error is reported as number 102 with the parser's own text, unlike
                // SQL Server, whose numbers and messages depend on the error.
                return Error(102, 1, 15, errores[0].Message, errores[0].Line, Done(0x02, 0));
            }
            var sentencias = script.Batches.SelectMany(b => b.Statements).ToList();
            var salida = new MemoryStream();
            try
            {
                for (int i = 0; i < sentencias.Count; i++)
                {
                    ushort mas = (ushort)(i < sentencias.Count - 1 ? 0x01 : 0x00);
                    Escribir(salida, Sentencia(sentencias[i], parametros, mas));
                }
                if (sentencias.Count == 0) Escribir(salida, Done(0x00, 0));
            }
            catch (SentenciaException ex)
            {
                Escribir(salida, Error(ex.Numero, 1, 16, ex.Message, ex.Linea, Done(0x02, 0)));
            }
            return salida.ToArray();
        }

        static byte[] Sentencia(TSqlStatement sentencia, Dictionary<string, object> parametros, ushort mas)
        {
            var insert = sentencia as InsertStatement;
            if (insert != null && EsLanvaniaInstall(insert.InsertSpecification.Target as NamedTableReference))
            {
                var fila = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                var columnas = insert.InsertSpecification.Columns;
                // Only the first row of VALUES is stored, and the count is reported as 1. SQL
                // Server inserts every row and checks column types.
                var valores = ((ValuesInsertSource)insert.InsertSpecification.InsertSource).RowValues[0].ColumnValues;
                for (int i = 0; i < columnas.Count; i++)
                {
                    fila[columnas[i].MultiPartIdentifier.Identifiers.Last().Value] = Valor(valores[i], parametros);
                }
                lock (filasInstall)
                {
                    filasInstall.Add(fila);
                    File.AppendAllText(archivoDatos, string.Join("\t", fila.Select(c => c.Key + "=" + Convert.ToString(c.Value).Replace('\t', ' ').Replace('\n', ' '))) + "\n");
                }
                return Done((ushort)(0x10 | mas), 1);
            }

            var consulta = (sentencia as SelectStatement)?.QueryExpression as QuerySpecification;
            if (consulta == null)
            {
                return Done(mas, 0);
            }
            var tabla = consulta.FromClause?.TableReferences.FirstOrDefault() as NamedTableReference;
            if (consulta.FromClause == null)
            {
                // A SELECT with no FROM: one row of its scalar values, e.g. the server date.
                var elementos = consulta.SelectElements.Cast<SelectScalarExpression>().ToList();
                return Resultado(elementos.Select(e => e.ColumnName?.Value ?? "").ToArray(), new List<object[]> { elementos.Select(e => Valor(e.Expression, parametros)).ToArray() }, mas);
            }
            if (EsLanvaniaInstall(tabla))
            {
                // The versions query: INSTALADOR grouped, numbered ascending, TOP n in descending order.
                List<string> versiones;
                // Any SELECT from this table gets this result whatever its WHERE, GROUP BY or
                // ORDER BY. Only the TOP value and the column names are taken from the query.
                lock (filasInstall) versiones = filasInstall.Select(f => Convert.ToString(f["INSTALADOR"])).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(v => v, StringComparer.OrdinalIgnoreCase).ToList();
                var filas = versiones.Select((v, i) => new object[] { (long)(i + 1), v }).Reverse();
                if (consulta.TopRowFilter != null) filas = filas.Take(Convert.ToInt32(Valor(consulta.TopRowFilter.Expression, parametros)));
                var nombres = consulta.SelectElements.Cast<SelectScalarExpression>().Select(e => e.ColumnName?.Value ?? ((ColumnReferenceExpression)e.Expression).MultiPartIdentifier.Identifiers.Last().Value).ToArray();
                return Resultado(nombres, filas.ToList(), mas);
            }
            // A SELECT from any other table returns no result set. SQL Server would return its
            // rows or report an unknown object.
            return Done(mas, 0);
        }

        static bool EsLanvaniaInstall(NamedTableReference tabla)
        {
            return tabla != null && tabla.SchemaObject.BaseIdentifier.Value.Equals("LANVANIA_INSTALL", StringComparison.OrdinalIgnoreCase);
        }

        static object Valor(ScalarExpression expresion, Dictionary<string, object> parametros)
        {
            var variable = expresion as VariableReference;
            if (variable != null)
            {
                object valor;
                if (!parametros.TryGetValue(variable.Name, out valor))
                    throw new SentenciaException(137, "Must declare the scalar variable \"" + variable.Name + "\".", expresion.StartLine);
                return valor;
            }
            if (expresion is StringLiteral) return ((StringLiteral)expresion).Value;
            if (expresion is IntegerLiteral) return long.Parse(((IntegerLiteral)expresion).Value);
            if (expresion is NullLiteral) return null;
            var conversion = expresion as ConvertCall;
            var funcion = (conversion?.Parameter ?? expresion) as FunctionCall;
            if (funcion != null && funcion.FunctionName.Value.Equals("GETDATE", StringComparison.OrdinalIgnoreCase))
            {
                string estilo = (conversion?.Style as IntegerLiteral)?.Value;
                // GETDATE gives a string here, so the column goes out as nvarchar. SQL Server
                // returns a datetime unless CONVERT asks for text.
                return estilo == "103" ? DateTime.Now.ToString("dd/MM/yyyy") : DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            }
            throw new SentenciaException(40000, "The SQL Server stand-in does not evaluate this expression.", expresion.StartLine);
        }

        // COLMETADATA + ROWs + DONE with the row count. long values go as bigint, the rest as nvarchar.
        static byte[] Resultado(string[] columnas, List<object[]> filas, ushort mas)
        {
            var salida = new BinaryWriter(new MemoryStream());
            salida.Write((byte)0x81);
            salida.Write((ushort)columnas.Length);
            for (int c = 0; c < columnas.Length; c++)
            {
                salida.Write(0u);
                salida.Write((ushort)0x0001);
                if (filas.Count > 0 && filas[0][c] is long)
                {
                    salida.Write(new byte[] { 0x26, 8 });
                }
                else
                {
                    salida.Write((byte)0xE7);
                    salida.Write((ushort)8000);
                    salida.Write(collation);
                }
                salida.Write(BVarChar(columnas[c]));
            }
            foreach (object[] fila in filas)
            {
                salida.Write((byte)0xD1);
                for (int c = 0; c < columnas.Length; c++)
                {
                    if (fila[c] is long)
                    {
                        salida.Write((byte)8);
                        salida.Write((long)fila[c]);
                    }
                    else if (fila[c] == null)
                    {
                        salida.Write((ushort)0xFFFF);
                    }
                    else
                    {
                        byte[] texto = Encoding.Unicode.GetBytes(Convert.ToString(fila[c]));
                        salida.Write((ushort)texto.Length);
                        salida.Write(texto);
                    }
                }
            }
            salida.Write(Done((ushort)(0x10 | mas), filas.Count, 0xC1));
            return ((MemoryStream)salida.BaseStream).ToArray();
        }

        // Before LOGINACK the client reads the line number in two bytes, after it in four.
        static byte[] Error(int numero, byte estado, byte clase, string mensaje, int linea, byte[] siguiente, bool antesDelLogin = false)
        {
            var cuerpo = new BinaryWriter(new MemoryStream());
            cuerpo.Write(numero);
            cuerpo.Write(estado);
            cuerpo.Write(clase);
            cuerpo.Write((ushort)mensaje.Length);
            cuerpo.Write(Encoding.Unicode.GetBytes(mensaje));
            cuerpo.Write(BVarChar(Servidor));
            cuerpo.Write(BVarChar(""));
            if (antesDelLogin) cuerpo.Write((ushort)linea); else cuerpo.Write(linea);
            var salida = new MemoryStream();
            Escribir(salida, Token(0xAA, ((MemoryStream)cuerpo.BaseStream).ToArray()));
            Escribir(salida, siguiente);
            return salida.ToArray();
        }

        static byte[] EnvChange(byte tipo, string nuevo, string anterior)
        {
            var cuerpo = new MemoryStream();
            cuerpo.WriteByte(tipo);
            Escribir(cuerpo, BVarChar(nuevo));
            Escribir(cuerpo, BVarChar(anterior));
            return Token(0xE3, cuerpo.ToArray());
        }

        static byte[] Token(byte token, byte[] cuerpo)
        {
            var salida = new BinaryWriter(new MemoryStream());
            salida.Write(token);
            salida.Write((ushort)cuerpo.Length);
            salida.Write(cuerpo);
            return ((MemoryStream)salida.BaseStream).ToArray();
        }

        // curCmd 0xC1 marks a SELECT, whose count ExecuteNonQuery does not report.
        static byte[] Done(ushort estado, long filas, ushort curCmd = 0)
        {
            var salida = new BinaryWriter(new MemoryStream());
            salida.Write((byte)0xFD);
            salida.Write(estado);
            salida.Write(curCmd);
            salida.Write(filas);
            return ((MemoryStream)salida.BaseStream).ToArray();
        }

        static byte[] BVarChar(string texto)
        {
            var salida = new byte[1 + texto.Length * 2];
            salida[0] = (byte)texto.Length;
            Encoding.Unicode.GetBytes(texto, 0, texto.Length, salida, 1);
            return salida;
        }

        static void Escribir(Stream salida, byte[] datos)
        {
            salida.Write(datos, 0, datos.Length);
        }
    }

    class SentenciaException : Exception
    {
        public int Numero { get; }
        public int Linea { get; }

        public SentenciaException(int numero, string mensaje, int linea) : base(mensaje)
        {
            Numero = numero;
            Linea = linea;
        }
    }
}
