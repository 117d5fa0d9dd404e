/*
 * Runs MiScriptDom.ListaTablasSinLinea on a small script file and checks the tables it gathers per
 * statement kind and the parse errors it keeps. The file is written into a fresh current folder
 * from Preparacion, and the parser is disposed after each test.
 */
using System.IO;
using Xunit;

namespace GuiInstaladorLANVANIA.Tests
{
    public class MiScriptDomTests
    {
        [Fact]
        public void ListaLasTablasDeCadaInstruccionConSuTotal()
        {
            string archivo = Path.Combine(Preparacion.CarpetaNueva(), "tablas.sql");
            // Aliased DELETE and UPDATE resolve to the real table, one DROP INDEX names two
            // tables, and the table variable @t must not be listed.
            File.WriteAllText(archivo,
                "INSERT INTO dbo.T1 (A) VALUES (1)\n" +
                "INSERT INTO dbo.T1 (A) VALUES (2)\n" +
                "UPDATE dbo.T2 SET A = 1\n" +
                "DELETE x FROM dbo.T3 x WHERE x.A = 1\n" +
                "TRUNCATE TABLE T4\n" +
                "CREATE INDEX IX1 ON dbo.T5 (A)\n" +
                "DROP INDEX IX1 ON dbo.T6, IX2 ON dbo.T7\n" +
                "DELETE a FROM dbo.T8 a JOIN dbo.T9 b ON a.A = b.A\n" +
                "UPDATE a SET A = 1 FROM dbo.T10 a JOIN dbo.T9 b ON a.A = b.A\n" +
                "DELETE FROM @t\n");

            using (var scriptDom = new MiScriptDom())
            {
                scriptDom.ListaTablasSinLinea(archivo);

                Assert.Empty(scriptDom.listaErrores);
                // Sorted by statement kind, then by table text, so dbo.T10 comes before dbo.T2;
                // the two inserts into dbo.T1 merge into one line with total 2, and dbo.T9, used
                // only in joins, is absent.
                Assert.Equal(new[]
                {
                    "Tabla empleada en instruccion 'Delete' = [dbo.T3] Total encontrada = 1",
                    "Tabla empleada en instruccion 'Delete' = [dbo.T8] Total encontrada = 1",
                    "Tabla empleada en instruccion 'Drop Index' = [dbo.T6] Total encontrada = 1",
                    "Tabla empleada en instruccion 'Drop Index' = [dbo.T7] Total encontrada = 1",
                    "Tabla empleada en instruccion 'Index' = [dbo.T5] Total encontrada = 1",
                    "Tabla empleada en instruccion 'Insert' = [dbo.T1] Total encontrada = 2",
                    "Tabla empleada en instruccion 'Truncate' = [T4] Total encontrada = 1",
                    "Tabla empleada en instruccion 'Update' = [dbo.T10] Total encontrada = 1",
                    "Tabla empleada en instruccion 'Update' = [dbo.T2] Total encontrada = 1",
                }, scriptDom.ReporteListaTotalEncontrada());
                // Nine entries, one per distinct statement kind and table pair.
                Assert.Equal(9, scriptDom.ReporteListaSimple().Count);
            }
        }

        [Fact]
        public void UnErrorDeSintaxisQuedaEnListaErrores()
        {
            string archivo = Path.Combine(Preparacion.CarpetaNueva(), "error.sql");
            // The second line misspells SELECT, so parsing must fail there.
            File.WriteAllText(archivo, "INSERT INTO dbo.T1 (A) VALUES (1)\nSELEC * FROM dbo.T1\n");

            using (var scriptDom = new MiScriptDom())
            {
                scriptDom.ListaTablasSinLinea(archivo);

                Assert.Single(scriptDom.listaErrores);
                Assert.Equal(2, scriptDom.listaErrores[0].Line);
            }
        }
    }
}
