/*
 * Holds the installer's shared state in static fields, together with the routines that read its
 * inputs and write its outputs. CargaTodosLosParametros must run first, because it sets the
 * working folder, the run timestamp and the paths of the log, the report and the instance list.
 * The login form fills servidor_, user_ and password_, and ConsultaBD turns them into
 * cadenaConexion_, which GrabarResultadoDB and dicListaVersionesInstaladas reuse.
 * ValidaContenidoArchivotxt checks the script list and fills ListaObjetosInstalar. The per-object
 * results in lanvania_Installs feed the database rows, the text report and the copies of failed
 * scripts.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace GuiInstaladorLANVANIA
{
    public static class Helper
    {
        /// <summary>
        /// Shown as the title of the login form's user group.
        /// </summary>
        public static string TituloVentana = "Instalador LANVANIA -DB / Quavonix 2021.";

        public static List<string> ListaDB = new List<string>();
        /// <summary>
        /// The key is the position among the script lines of the list file (0, 1, 2…, with version
        /// lines skipped), and the value is the full path of the script.
        /// </summary>
        public static Dictionary<int, string> ListaObjetosInstalar = new Dictionary<int, string>();
        /// <summary>
        /// Per-object install results, read by GrabarResultadoDB, CrearReporteInstalacion and
        /// CopiarArchivoError. A resultado of "OK" or "E!" decides how each entry is counted.
        /// </summary>
        public static List<Lanvania_Install> lanvania_Installs = new List<Lanvania_Install>();

        public const string _APP3_ = "quavonix.dll";
        public const string _LISTA_ = "archivos.txt";
        /// <summary>
        /// Initial catalog of both connection strings built in CreaCadenaConexion.
        /// </summary>
        public const string _BD_ = "db_sisval_etl";
        /// <summary>
        /// Run timestamp in yyyyMMddHHmmss form, set by CargaTodosLosParametros.
        /// </summary>
        public static string marcaTiempo = string.Empty;
        public static string NombreArchivo = string.Empty;
        public const string _NMREG_ = "applog.txt";
        public static string RutaNombreReg = string.Empty;
        public const string _NMRPT_ = "ReporteInstall.txt";
        public static string RutaNombreRpt = string.Empty;
        public const string _NMLST_ = "instancias.json";
        /// <summary>
        /// Filled by CargaJsonInstancias and bound to the login form's instance list.
        /// </summary>
        public static List<ListaServer> listaServers = new List<ListaServer>();
        /// <summary>
        /// The last connection string built by CreaCadenaConexion. The insert and the version query
        /// use it, so ConsultaBD must have run first.
        /// </summary>
        public static string cadenaConexion_
        {
            get;
            set;
        }

        public static string rutaAplicacion
        {
            get;
            set;
        }

        public static string rutaDestinoObjetos
        {
            get;
            set;
        }

        public static string versionAInstalar
        {
            get;
            set;
        }

        public static string rutaJsonServer
        {
            get;
            set;
        }
        /// <summary>
        /// Set by the login form from the chosen instance. It is read when connection strings and
        /// the report are built.
        /// </summary>
        public static string servidor_
        {
            get;
            set;
        }
        public static string user_
        {
            get;
            set;
        }
        public static string password_
        {
            get;
            set;
        }
        /// <summary>
        /// Maps FILAPOS to an earlier installer name for the report. It holds a single 0 → "-"
        /// entry when none could be read.
        /// </summary>
        public static Dictionary<int, string> dicListaVersionesOld = new Dictionary<int, string>();

        /// <summary>
        /// These values match intConexionBD in the login form and the opcion arguments of
        /// ConsultaBD and CadenaConexionBajar.
        /// </summary>
        public enum SelecionRadioBtn
        {
            SQLAutentificacion = 1,
            WindowsAutentificacion = 2
        }

        /// <summary>
        /// Paths are based on the process's current directory, and rutaAplicacion ends with a
        /// backslash.
        /// </summary>
        public static void CargaTodosLosParametros()
        {
            rutaAplicacion = Directory.GetCurrentDirectory() + "\\";
            rutaDestinoObjetos = rutaAplicacion;

            // Each two-digit part gets a leading zero when it is below 10, so month 3 becomes "03"
            // and the stamp always has 14 digits.
            marcaTiempo = DateTime.Now.Year.ToString() + ((DateTime.Now.Month <= 9 ? "0" + DateTime.Now.Month.ToString() : DateTime.Now.Month.ToString()) + (DateTime.Now.Day <= 9 ? "0" + DateTime.Now.Day.ToString() : DateTime.Now.Day.ToString()) + (DateTime.Now.Hour <= 9 ? "0" + DateTime.Now.Hour.ToString() : DateTime.Now.Hour.ToString()) + (DateTime.Now.Minute <= 9 ? "0" + DateTime.Now.Minute.ToString() : DateTime.Now.Minute.ToString()) + (DateTime.Now.Second <= 9 ? "0" + DateTime.Now.Second.ToString() : DateTime.Now.Second.ToString()));
            // The run folder name is the date, a dash and the timestamp, for example
            // "20210305-20210305090703". The report and copied error files go into this folder,
            // which FrmDstart creates before the report is written.
            NombreArchivo = (DateTime.Now.Year.ToString() + ((DateTime.Now.Month <= 9 ? "0" + DateTime.Now.Month.ToString() : DateTime.Now.Month.ToString()) + (DateTime.Now.Day <= 9 ? "0" + DateTime.Now.Day.ToString() : DateTime.Now.Day.ToString()))) + "-" + marcaTiempo;
            // rutaAplicacion already ends with a backslash, so the log and report paths hold a
            // doubled separator before the next name.
            RutaNombreReg = rutaAplicacion + "\\" +_NMREG_;
            RutaNombreRpt = rutaAplicacion + "\\" + NombreArchivo + "\\"+_NMRPT_;
            // CargaJsonInstancias reads this path. Before this method runs the path is null,
            // File.Exists returns false for it, and so no servers load.
            rutaJsonServer = rutaAplicacion + _NMLST_;
        }
        /// <summary>
        /// Expects a JSON object whose "servers" property is an array of objects with instancia,
        /// login and clave. Each nested check returns false on a missing or empty level. Rows with
        /// a non-blank instancia are appended to listaServers, and the result is true only if no
        /// row was blank, though the good rows stay in the list either way. Exceptions, including a
        /// row without a login or clave column, are logged and give false.
        /// </summary>
        public static bool CargaJsonInstancias()
        {
            int filaBlanco = 0;

            try
            {
                if (File.Exists(rutaJsonServer))
                {
                    using (StreamReader r = File.OpenText(rutaJsonServer))
                    {
                        string json = r.ReadToEnd();
                        r.Close();

                        // Json.NET reads each top-level property of the object as a DataTable
                        // named after it, with one row per array element.
                        DataSet DataSetJson = JsonConvert.DeserializeObject<DataSet>(json);

                        if (DataSetJson == null)
                        {
                            return false;
                        }
                        else
                        {
                            if (DataSetJson.Tables == null)
                            {
                                return false;
                            }
                            else
                            {
                                if (DataSetJson.Tables.Count <= 0)
                                {
                                    return false;
                                }
                                else
                                {
                                    DataTable TblServer = DataSetJson.Tables["servers"];

                                    if (TblServer == null)
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        if (TblServer.Rows.Count <= 0)
                                        {
                                            return false;
                                        }
                                        else
                                        {
                                            foreach (DataRow dr in TblServer.Rows)
                                            {
                                                // A row is added only when its instancia value is not
                                                // blank; blank values are counted in filaBlanco.
                                                if (dr["instancia"].ToString().Trim() != "" && !string.IsNullOrEmpty(dr["instancia"].ToString()) && !string.IsNullOrWhiteSpace(dr["instancia"].ToString().Trim()))
                                                {
                                                    listaServers.Add(new ListaServer
                                                    {
                                                        servidor_ = dr["instancia"].ToString(),
                                                        accountuser_ = dr["login"].ToString(),
                                                        password_ = dr["clave"].ToString()
                                                    });
                                                }
                                                else
                                                {
                                                    filaBlanco++;
                                                }
                                            }

                                            if (filaBlanco > 0)
                                            {
                                                return false;
                                            }
                                            else
                                            {
                                                return true;
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return false;


            }
            catch (Exception ex)
            {
                RegistroEventos("Lectura Json : [E!] -> " + (ex.InnerException == null ? "" : ex.InnerException.ToString()) + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns true and fills ListaObjetosInstalar when archivos.txt exists in
        /// rutaDestinoObjetos, passes ValidaFilasBlancoArchivo, has a valid version line and names
        /// only existing files. The first failing line stops the read and sets mensaje to describe
        /// it; on success mensaje is empty.
        /// </summary>
        public static bool ValidaContenidoArchivotxt(out string mensaje)
        {
            mensaje = String.Empty;
            bool respuesta = false;
            int filas;
            int locacionIndex = 0;

            if (ValidaExisteArchivotxt())
            {
                if (!ValidaFilasBlancoArchivo(rutaDestinoObjetos + "\\" + _LISTA_))
                {
                    mensaje = "Archivo que contiene lista de archivos a compilar posee filas en blanco u objetos sin extencion '.sql' ";
                    return false;
                }
                using (StreamReader lector = new StreamReader(rutaDestinoObjetos + "\\" + _LISTA_))
                {
                    String line = string.Empty;
                    filas = 0;
                    while ((line = lector.ReadLine()) != null)
                    {
                        filas++;

                        // Line 1 is always treated as the version line, even when it holds no
                        // "version=". A "version=" line anywhere else also sets versionAInstalar.
                        if (line.Contains("version=") || filas == 1)
                        {
                            if (!ValidaPrimeraLineaArchivotxt(line))
                            {
                                respuesta = false;
                                mensaje = "Linea que indica version es incorrecta";
                                break;
                            }
                            else
                            {
                                respuesta = true;
                                mensaje = "";
                            }
                        }
                        else
                        {
                            // A leading "*" is removed, and the path stored below is the one
                            // that was checked.
                            if (line.Trim().Substring(0, 1).Equals("*"))
                            {
                                // Blank lines cannot reach here, because ValidaFilasBlancoArchivo
                                // has already rejected such files, so the Substring above always
                                // has a character to take. Replace removes every asterisk in the
                                // line, not only the leading one.
                                line = line.Trim().Replace("*", "");
                            }
                            if (!ValidaLineaArchivoTxtExisteArchivo(rutaDestinoObjetos + "\\" + line.Trim()))
                            {
                                if (line.Trim().Length > 0)
                                {
                                    respuesta = false;
                                    mensaje = "Archivo '" + line + "' de la lista '" + _LISTA_ + "' no existe como archivo";
                                    break;
                                }
                            }

                            // Reached for every non-version line that did not break, so the final
                            // result reflects the last line read.
                            respuesta = true;
                            mensaje = "";

                            // locacionIndex advances only for script lines, which keeps the keys
                            // consecutive from 0 in file order.
                            ListaObjetosInstalar.Add(locacionIndex++, rutaDestinoObjetos + "\\" + line.Trim());
                        }

                    }

                    lector.Close();
                    lector.Dispose();
                }

            }
            else
            {
                respuesta = false;
                mensaje = "Archivo con lista de componente a instalar no se encuentra";
            }

            return respuesta;
        }

        private static bool ValidaExisteArchivotxt()
        {
            if (!File.Exists((rutaDestinoObjetos + "\\" + _LISTA_)))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// filaBien counts the good lines: version lines, and lines ending in .sql or .SQL. An empty
        /// or blank line fails the ".sql" position test and counts as bad.
        /// </summary>
        private static bool ValidaFilasBlancoArchivo(string RutaArchivo)
        {
            int filaBien = 0;
            int filaMal = 0;

            String[] lineas = File.ReadAllLines(RutaArchivo);
            foreach (string fila in lineas)
            {

                if (fila.Contains("version="))
                {
                    filaBien++;
                }
                else
                {
                    if (fila.Trim().Length > 0 || fila != null || !string.IsNullOrEmpty(fila.Trim()) || !string.IsNullOrWhiteSpace(fila.Trim()))
                    {
                        // IndexOf > 0 needs ".sql" after at least one character, and the regex
                        // then needs the line to end with it. So "a.sql" is good, while ".sql",
                        // "a.sql.bak" and "a.sql " with a trailing space are bad.
                        if (fila.IndexOf(".sql", StringComparison.OrdinalIgnoreCase) > 0)
                        {
                            Regex RxSql = new Regex(@"(.*?)\.((sql)|(SQL))$", RegexOptions.IgnoreCase);
                            if (RxSql.IsMatch(fila))
                            {
                                filaBien++;
                            }
                            else
                            {
                                filaMal++;
                            }
                        }
                        else
                        {
                            filaMal++;
                        }
                    }
                    else
                    {
                        filaMal++;
                    }
                }
            }

            // A list holding only a version line counts as valid, and a single bad line rejects
            // the whole file.
            if (filaBien > 0 && filaMal == 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Splits on every '=' and uses only the first two pieces, so "version=1.0=x" sets the
        /// version to "1.0". Returns false when there is no '=', when the trimmed key is not
        /// exactly "version", or when the value is blank.
        /// </summary>
        private static bool ValidaPrimeraLineaArchivotxt(string linea)
        {
            var textoLinea = linea.Split('=');
            if (textoLinea.Length > 1)
            {
                if (textoLinea[0].Trim().Equals("version") && textoLinea[1].Trim().Length > 0)
                {
                    versionAInstalar = textoLinea[1].Trim();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }


        }

        private static bool ValidaLineaArchivoTxtExisteArchivo(string rutaNombre)
        {
            if (!File.Exists((rutaNombre)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds cadenaConexion_ for the given option, opens a connection with it and queries the
        /// server's date. The value is discarded, so the result only tells whether the open and the
        /// query succeeded. Any failure is logged and gives false.
        /// </summary>
        public static bool ConsultaBD(int opcion)
        {
            bool resultado = false;
            try
            {
                CreaCadenaConexion(opcion);

                using (SqlConnection conn_ = new SqlConnection())
                {
                    conn_.ConnectionString = cadenaConexion_;
                    conn_.Open();

                    using (SqlCommand sql_ = new SqlCommand())
                    {
                        sql_.Connection = conn_;
                        sql_.CommandType = System.Data.CommandType.Text;
                        // Style 103 formats the date as dd/mm/yyyy.
                        sql_.CommandText = "select CONVERT(varchar(100), GETDATE(), 103) [fechaserver]";
                        sql_.ExecuteScalar().ToString();

                        resultado = true;

                        sql_.Dispose();
                    }

                    conn_.Close();
                    conn_.Dispose();
                }
            }
            catch (Exception ex)
            {
                RegistroEventos("ERROR :: " + (ex.InnerException == null ? "" : ex.InnerException.ToString()) + " " + ex.Message);
                resultado = false;
            }

            return resultado;
        }

        private static void CreaCadenaConexion()
        {
            SqlConnectionStringBuilder csb_ = new SqlConnectionStringBuilder();
            csb_.DataSource = servidor_;
            csb_.UserID = user_;
            csb_.Password = password_;
            csb_.InitialCatalog = _BD_;
            cadenaConexion_ = csb_.ConnectionString;


        }
        /// <summary>
        /// ConnectTimeout is left at SqlClient's default, so a server that does not answer fails the
        /// sign-in instead of being waited for with no limit. Any option value other than 1 or 2
        /// produces a connection string with no server in it.
        /// </summary>
        private static void CreaCadenaConexion(int opcion)
        {
            // At most one of the two blocks below applies. SQL login puts the user and password
            // into the string, while Windows authentication sets Integrated Security instead.
            SqlConnectionStringBuilder csb_ = new SqlConnectionStringBuilder();

            if ((int)Helper.SelecionRadioBtn.SQLAutentificacion == opcion)
            {

                csb_.DataSource = servidor_;
                csb_.UserID = user_;
                csb_.Password = password_;
                csb_.InitialCatalog = _BD_;
            }

            if ((int)Helper.SelecionRadioBtn.WindowsAutentificacion == opcion)
            {

                csb_.DataSource = servidor_;
                csb_.InitialCatalog = _BD_;
                csb_.IntegratedSecurity = true;
            }

            cadenaConexion_ = csb_.ConnectionString;
        }

        /// <summary>
        /// Inserts one row into LANVANIA_INSTALL for each entry in lanvania_Installs. The parameters are
        /// cleared after each insert so the names can be added again. The list is not emptied, so a
        /// second call writes the same rows once more.
        /// </summary>
        public static void GrabarResultadoDB()
        {
            try
            {
                string qry = "INSERT INTO DB_SISVAL_ETL.DBO.LANVANIA_INSTALL (FECHA, INSTALADOR, USUARIO, RESULTADO, DATA_INPUT )"
                             + "VALUES (@fecha_ , @instalador_, @usuario_, @resultado_, @data_input)";

                using (SqlConnection conn_ = new SqlConnection())
                {
                    conn_.ConnectionString = cadenaConexion_;
                    conn_.Open();

                    using (SqlCommand sql_ = new SqlCommand())
                    {
                        sql_.Connection = conn_;
                        sql_.CommandType = System.Data.CommandType.Text;
                        sql_.CommandText = qry;


                        foreach (var dr in lanvania_Installs)
                        {
                            // AddWithValue infers each SQL type from the .NET value passed in.
                            sql_.Parameters.AddWithValue("@fecha_", dr.fecha);
                            sql_.Parameters.AddWithValue("@instalador_", dr.instalador);
                            sql_.Parameters.AddWithValue("@usuario_", dr.usuario);
                            sql_.Parameters.AddWithValue("@resultado_", dr.resultado);
                            sql_.Parameters.AddWithValue("@data_input", dr.data_input);
                            sql_.ExecuteNonQuery();
                            sql_.Parameters.Clear();
                        }


                        sql_.Dispose();
                    }

                    conn_.Close();
                    conn_.Dispose();
                }


            }
            catch (Exception ex)
            {
                RegistroEventos("ERROR :: " + (ex.InnerException == null ? "" : ex.InnerException.ToString()) + " " + ex.Message);
            }
        }

        /// <summary>
        /// Appends the report to RutaNombreRpt, whose folder must already exist. It writes a header
        /// with version, server, user and counts, the earlier installers, the overall verdict, the
        /// object list, a status per object, the error details and the lines of
        /// listaTablasArchivosScript. Results other than "OK" and "E!" count in neither total and
        /// get no status line, but they still appear in the object list.
        /// </summary>
        public static void CrearReporteInstalacion()
        {
            int grabados = 0;
            int errorGrabados = 0;
            foreach (var grabado in lanvania_Installs)
            {
                if (grabado.resultado == "OK")
                {
                    grabados++;
                }
                else if (grabado.resultado == "E!")
                {
                    errorGrabados++;
                }
            }

            ReporteInstalacion(" ********************  Reporte Instalacion Componentes SQL - (LANVANIA) ******************** ");
            ReporteInstalacion("  _________ ________  _______    Fecha        :  " + DateTime.Now.ToString());
            ReporteInstalacion(" /   _____//  _____/  \\      \\   Version      :  " + versionAInstalar);
            ReporteInstalacion(" \\_____  \\/   \\  ___  /   |   \\  Servidor     :  " + servidor_);
            ReporteInstalacion(" /        \\    \\_\\  \\/    |    \\ Usuario      :  " + user_);
            ReporteInstalacion("/_______  /\\______  /\\____|__  / Estado Inst. :  OK(" + grabados.ToString() + ")  E!(" + errorGrabados.ToString() + ")");
            ReporteInstalacion("        \\/        \\/         \\/   ");

            ReporteInstalacion("");
            ReporteInstalacion(">Lista de Versiones anteriores");
            // dicListaVersionesInstaladas fills this dictionary; if it has not run, this section
            // stays empty.
            if (dicListaVersionesOld.Count > 0)
            {
                foreach (var item in dicListaVersionesOld)
                {
                    ReporteInstalacion(" - " + item.Value);
                }
            }
            ReporteInstalacion("");
            if (errorGrabados > 0)
            {
                ReporteInstalacion("                    *** Instalacion con Errores. ***");
            }
            else
            {
                ReporteInstalacion("                    *** Instalacion Correcta.    ***");
            }
            ReporteInstalacion(string.Empty.PadLeft(50, ' ') + "Quavonix - 2021.");
            ReporteInstalacion(string.Empty.PadLeft(80, '-'));
            ReporteInstalacion(" ");
            ReporteInstalacion(">Lista Objetos");
            foreach (var item in lanvania_Installs)
            {
                ReporteInstalacion("- " + item.data_input);
            }
            ReporteInstalacion(" ");
            ReporteInstalacion(">Estado Objetos");
            ReporteInstalacion("ESTADO                         OBJETO / Archivo");
            ReporteInstalacion(string.Empty.PadRight(90, '-'));
            foreach (var item in lanvania_Installs)
            {
                if (item.resultado == "OK")
                {
                    ReporteInstalacion("CORRECTO                       " + item.data_input);
                }
                else if (item.resultado == "E!")
                {
                    ReporteInstalacion("ERROR                          " + item.data_input);
                }
            }

            ReporteInstalacion(" ");
            ReporteInstalacion(">Detalle Error ");
            if (errorGrabados > 0)
            {
                foreach (var item in lanvania_Installs.Where(x => x.resultado.Trim() == "E!").ToList())
                {
                    ReporteInstalacion("* Objeto (" + item.data_input + ") :: ");
                    ReporteInstalacion("    Error => " + item.excepcion);
                    ReporteInstalacion(" ");
                }
            }
            else
            {
                ReporteInstalacion("                      ** No hay errores. ** ");
            }


            ReporteInstalacion(" ");
            ReporteInstalacion(" ");
            ReporteInstalacion(">Lista de tablas en script de intalaciones");
            foreach (var item in listaTablasArchivosScript)
            {
                ReporteInstalacion(item);
            }
        }

        /// <summary>
        /// Opens the report in append mode for each line, so lines from earlier calls in the same
        /// run are kept, and the file is created on first use.
        /// </summary>
        private static void ReporteInstalacion(string Mensaje)
        {
            using (StreamWriter escritor = new StreamWriter(RutaNombreRpt, true))
            {
                escritor.WriteLine(Mensaje);
                escritor.Close();
                escritor.Dispose();
            }
        }

        /// <summary>
        /// The destination folder must already exist. An exception on one file is logged and ends
        /// the loop, so later failed files are not copied.
        /// </summary>
        public static void CopiarArchivoError()
        {
            try
            {
                foreach (var item in lanvania_Installs.Where(x => x.resultado.Trim() == "E!").ToList())
                {
                    // The name is the text after the last backslash, so "C:\scripts\tablas\a.sql"
                    // gives "a.sql".
                    string[] textoArchivo = item.data_input.Split('\\');
                    string archi = textoArchivo[textoArchivo.Length - 1];

                    // Failed scripts are copied by file name into the run folder. A name that is
                    // already there (the same name in another folder) gets a number before it.
                    string destino_ = rutaAplicacion + "\\" + Helper.NombreArchivo + "\\" + archi;
                    for (int n = 2; File.Exists(destino_); n++)
                    {
                        destino_ = rutaAplicacion + "\\" + Helper.NombreArchivo + "\\" + n.ToString() + "_" + archi;
                    }
                    File.Copy(item.data_input, destino_);
                }
            }
            catch (Exception ex)
            {
                RegistroEventos("ERROR :: " + (ex.InnerException == null ? "" : ex.InnerException.ToString()) + " " + ex.Message);
            }
        }
        /// <summary>
        /// Appends one timestamped line to the log, which needs RutaNombreReg to have been set by
        /// CargaTodosLosParametros.
        /// </summary>
        public static void RegistroEventos(string Mensajes)
        {
            using (StreamWriter escritor = new StreamWriter(RutaNombreReg, true))
            {
                escritor.WriteLine(IdentificadorLinea() + Mensajes);
                escritor.Close();
                escritor.Dispose();
            }
        }

        public static string IdentificadorLinea()
        {
            // The local date-time text is padded to 22 characters inside brackets, so messages
            // start at the same column when the date text is shorter.
            string fecha = "[" + DateTime.Now.ToString().PadRight(22, ' ') + "] ";
            return fecha;
        }

        /// <summary>
        /// Returns a connection string wrapped in double quotes. With option 2, servidor_ "SRV" and
        /// db_bajar "X", the result is Server=SRV;Database=X;Integrated Security=true; inside
        /// quotes. Values are joined as given, and any other option returns an empty string.
        /// </summary>
        public static string CadenaConexionBajar(int opcion, string db_bajar)
        {
            //con autentificacion basica
            string retorna = string.Empty;
            switch (opcion)
            {
                case (int)SelecionRadioBtn.SQLAutentificacion:
                    retorna = "\"Server=" + servidor_ + ";Database=" + db_bajar + ";User Id=" + user_ + ";Password=" + password_ + ";\"";
                    break;
                case (int)SelecionRadioBtn.WindowsAutentificacion:
                    //autenticaccion windows
                    retorna = "\"Server=" + servidor_ + ";Database=" + db_bajar + ";Integrated Security=true;\"";
                    break;
                default:
                    break;
            }

            return retorna;
        }

        /// <summary>
        /// Lines listing the tables found in the install scripts, which CrearReporteInstalacion
        /// writes at the end of the report.
        /// </summary>
        public static List<string> listaTablasArchivosScript = new List<string>();

        /// <summary>
        /// Refills dicListaVersionesOld with up to three of the latest installer names. When the
        /// table is empty or the query fails, it holds a single 0 → "-" entry instead.
        /// </summary>
        public static void dicListaVersionesInstaladas()
        {
            try
            {
                dicListaVersionesOld.Clear();

                // FILAPOS numbers the distinct INSTALADOR values in ascending order, while TOP 3
                // takes them in descending order. With installers A to E, the rows are E→5, D→4
                // and C→3, so the keys do not start at 1.
                string query_ = " select top 3 " +
                                "ROW_NUMBER() OVER(ORDER BY INSTALADOR ASC) AS FILAPOS " +
                                " , INSTALADOR " +
                                " from DB_SISVAL_ETL.DBO.LANVANIA_INSTALL " +
                                " group by INSTALADOR " +
                                " order by INSTALADOR desc; ";

                using (SqlConnection conn_ = new SqlConnection())
                {
                    conn_.ConnectionString = cadenaConexion_;
                    conn_.Open();
                    using (SqlCommand sql_ = new SqlCommand())
                    {
                        sql_.Connection = conn_;
                        sql_.CommandType = System.Data.CommandType.Text;
                        sql_.CommandText = query_;

                        SqlDataReader reader_ = sql_.ExecuteReader();
                        if (reader_.HasRows)
                        {
                            while (reader_.Read())
                            {
                                dicListaVersionesOld.Add(int.Parse(reader_["FILAPOS"].ToString()), reader_["INSTALADOR"].ToString());
                            }
                        }
                        else
                        {
                            dicListaVersionesOld.Add(0, "-");
                        }

                        sql_.Dispose();
                    }
                    conn_.Close();
                    conn_.Dispose();
                }


            }
            catch (Exception ex)
            {

                RegistroEventos("ERROR :: " + (ex.InnerException == null ? "" : ex.InnerException.ToString()) + " " + ex.Message);
                // Row keys start at 1, so this 0 entry can be added without a key clash even after
                // some rows were read.
                dicListaVersionesOld.Add(0, "-");
            }


        }
    }
}
