using Microsoft.SqlServer.TransactSql.ScriptDom;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

/// <summary>
/// Holds the parse result of one script file: syntax errors and table names found, filled by
/// ListaTablasSinLinea and read by the report methods.
/// </summary>
public class MiScriptDom : IDisposable
{
    private bool disposed; //no quiero una liberación de memoria doble

    public List<TablaScript> tablaEnScriptsLinea { get; set; }

    public string rutaBaseArchivos { get; set; }

    public IList<ParseError> listaErrores { get; set; }

    public List<string> listaTablaCRUD { get; set; }

    #region NORMAL

    public MiScriptDom()
    {
    }//()

    #endregion NORMAL

    #region METODOS IDISPOSABLE

    //destructor
    ~MiScriptDom()
    {
        // debería eliminar todos los recursos antes de quitar de la memory.
    }//~MiScriptDom

    // metodo principal de Idispose
    protected virtual void Dispose(bool disposing)
    {
        if (!disposed)
        {
            // Set on the first call so later calls to Dispose do nothing.
            disposed = true;    //poner el disposed a true despues de la eliminacion
        }

    }//Dispose

    //el método que va liberar los recursos de memoria del objeto desde afuera.
    public void Dispose()
    {
        Dispose(true);
        // Dispose already ran, so the finalizer need not run.
        GC.SuppressFinalize(this);
    }//Dispose

    #endregion METODOS IDISPOSABLE

    public void ListaTablasSinLinea(string rutaArchivo)
    {
        IList<ParseError> errors = null;

        TextReader reader = new StreamReader(rutaArchivo);

        var parser = new TSql160Parser(true);

        // Parsing does not stop at syntax errors; they are returned in errors and a fragment is
        // still walked.
        var fragment = parser.Parse(reader, out errors);

        listaErrores = errors;

        //Walk the tree to make it easier to parse. 
        var visitor = new ClsVisitor();

        // The visitor collects one entry per table reference, so a table used twice appears twice.
        fragment.Accept(visitor);

        //contenido del objeto
        listaTablaCRUD = visitor.listaTablaCRUD;

        //liberar memoria
        reader.Dispose();
        reader = null;
        visitor = null;

    }//ListaTablasSinLinea


    /// <summary>
    /// Requires ListaTablasSinLinea to have run first, otherwise listaTablaCRUD is null and this
    /// throws. Each name appears once, sorted by key.
    /// </summary>
    public List<string> ReporteListaSimple()
    {
        var listaRegreso = new List<string>();

        //quiero quitar las repeticiones, hay tablas que se repiten...
        var listaTotal =
                listaTablaCRUD.
                GroupBy(x => x).
                ToDictionary(m => m.Key, m => m.Count()).
                OrderBy(x => x.Key);

        //recorrido
        foreach (var item in listaTotal)
        {
            listaRegreso.Add(item.Key);
        }//foreach

        return listaRegreso;

    }//ReporteListaSimple

    public List<string> ReporteListaTotalEncontrada()
    {
        var listaRegreso = new List<string>();

        //quiero quitar las repeticiones, hay tablas que se repiten...
        var listaTotal =
                listaTablaCRUD.
                GroupBy(x => x).
                ToDictionary(m => m.Key, m => m.Count()).
                OrderBy(x => x.Key);

        //recorrido
        foreach (var item in listaTotal)
        {
            // Same grouping as ReporteListaSimple, plus the count, e.g. a table referenced 3 times
            // gives "name Total encontrada = 3".
            listaRegreso.Add(item.Key + " Total encontrada = " + item.Value.ToString());
        }//foreach

        return listaRegreso;
    }


}//MiScriptDom
