using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Collections.Generic;

/// <summary>
/// Collects the tables named by DELETE, INSERT, UPDATE, TRUNCATE, CREATE INDEX and DROP INDEX
/// statements while the ScriptDom tree is walked, keeping each one both as a bracketed text and as
/// a name with its start line.
/// </summary>
public class ClsVisitor : TSqlFragmentVisitor
{
    public List<string> listaTablaCRUD = new List<string>();
    public Dictionary<string, string> dicioInstNombreTb = new Dictionary<string, string>();
    public List<TablaScript> listTablaLinea = new List<TablaScript>();

    public override void ExplicitVisit(DeleteStatement node)
    {
        NamedTableReference NTR_;

        // When a FROM clause is present, the first table reference of that clause is taken as the
        // table, not the alias named after DELETE. If that reference is not a NamedTableReference
        // (a join or a derived table, say), NTR_ is null and reading SchemaObject throws.
        if (node?.DeleteSpecification?.FromClause != null)
        {
            NTR_ = node?.DeleteSpecification?.FromClause?.TableReferences[0] as NamedTableReference;
        }
        else
        {
            NTR_ = node?.DeleteSpecification?.Target as NamedTableReference;
        }

        // The name parts are joined with a trailing dot that the Substring calls below cut off, so
        // "dbo" and "T1" give "dbo.T1". A name with no parts would leave an empty string, and
        // Substring(0, -1) would throw.
        int cantidadTablas_ = NTR_.SchemaObject.Count;
        string nmTabla_ = "";
        for (int i = 0; i < cantidadTablas_; i++)
        {
            nmTabla_ += NTR_?.SchemaObject[i].Value + ".";
        }

        listaTablaCRUD.Add("Tabla empleada en instruccion 'Delete' = [" + nmTabla_.Substring(0, nmTabla_.Length - 1) + "]");
        listTablaLinea.Add(new TablaScript { nombreTable = "Tabla empleada en instruccion 'Delete' = " + nmTabla_.Substring(0, nmTabla_.Length - 1), lineaTabla = ">> Linea = " + node.StartLine.ToString() });
        // Calling the base visit keeps the walk going into child fragments, so statements nested
        // inside this one are visited as well.
        base.ExplicitVisit(node);
    }
    public override void ExplicitVisit(InsertStatement node)
    {
        // The Insert visit is the only DML visit here that checks for null, so an insert whose
        // target is not a named table (a table variable, for example) is skipped rather than
        // throwing.
        NamedTableReference NTR_ = node?.InsertSpecification?.Target as NamedTableReference;
        if (NTR_ != null)
        {
            int cantidadTablas_ = NTR_.SchemaObject.Count;
            string nmTabla_ = "";
            for (int i = 0; i < cantidadTablas_; i++)
            {
                nmTabla_ += NTR_?.SchemaObject[i].Value + ".";
            }
            listaTablaCRUD.Add("Tabla empleada en instruccion 'Insert' = [" + nmTabla_.Substring(0, nmTabla_.Length - 1) + "]");
            listTablaLinea.Add(new TablaScript { nombreTable = "Tabla empleada en instruccion 'Insert' = " + nmTabla_.Substring(0, nmTabla_.Length - 1), lineaTabla = ">> Linea = " + node.StartLine.ToString() });


        }

        base.ExplicitVisit(node);
    }
    public override void ExplicitVisit(UpdateStatement node)
    {
        NamedTableReference NTR_;

        if (node?.UpdateSpecification?.FromClause != null)
        {
            // This uses the same rule as Delete: with a FROM clause, the first table reference is
            // reported, and any non-named reference there would throw on the next line.
            NTR_ = node?.UpdateSpecification?.FromClause?.TableReferences[0] as NamedTableReference;
        }
        else
        {
            NTR_ = node?.UpdateSpecification?.Target as NamedTableReference;
        }

        int cantidadTablas_ = NTR_.SchemaObject.Count;
        string nmTabla_ = "";
        for (int i = 0; i < cantidadTablas_; i++)
        {
            nmTabla_ += NTR_?.SchemaObject[i].Value + ".";
        }

        listaTablaCRUD.Add("Tabla empleada en instruccion 'Update' = [" + nmTabla_.Substring(0, nmTabla_.Length - 1) + "]");
        listTablaLinea.Add(new TablaScript { nombreTable = "Tabla empleada en instruccion 'Update' = " + nmTabla_.Substring(0, nmTabla_.Length - 1), lineaTabla = ">> Linea = " + node.StartLine.ToString() });
        base.ExplicitVisit(node);
    }
    public override void ExplicitVisit(TruncateTableStatement node)
    {
        // TruncateTableStatement, CreateIndexStatement and DropIndexClause check the part count
        // before joining, so an empty name never reaches Substring.
        if (node.TableName.Count > 0)
        {
            int cantidadTablas_ = node.TableName.Count;
            string nmTabla_ = "";
            for (int i = 0; i < cantidadTablas_; i++)
            {
                nmTabla_ += node.TableName[i].Value + ".";
            }

            listaTablaCRUD.Add("Tabla empleada en instruccion 'Truncate' = [" + nmTabla_.Substring(0, nmTabla_.Length - 1) + "]");
            listTablaLinea.Add(new TablaScript { nombreTable = "Tabla empleada en instruccion 'Truncate' = " + nmTabla_.Substring(0, nmTabla_.Length - 1), lineaTabla = ">> Linea = " + node.StartLine.ToString() });
        }
        base.ExplicitVisit(node);
    }

    public override void ExplicitVisit(CreateIndexStatement node)
    {
        if (node.OnName.Count > 0)
        {
            int cantidadTablas_ = node.OnName.Count;
            string nmTabla_ = "";
            for (int i = 0; i < cantidadTablas_; i++)
            {
                nmTabla_ += node.OnName[i].Value + ".";
            }

            listaTablaCRUD.Add("Tabla empleada en instruccion 'Index' = [" + nmTabla_.Substring(0, nmTabla_.Length - 1) + "]");
            listTablaLinea.Add(new TablaScript { nombreTable = "Tabla empleada en instruccion 'Index' = " + nmTabla_.Substring(0, nmTabla_.Length - 1), lineaTabla = ">> Linea = " + node.StartLine.ToString() });
        }
        base.ExplicitVisit(node);
    }

    /// <summary>
    /// This override is for each DropIndexClause, not for the whole statement, so DROP INDEX on
    /// several indexes adds one entry per clause.
    /// </summary>
    public override void ExplicitVisit(DropIndexClause node)
    {
        if (node.Object.Count > 0)
        {
            int cantidadTablas_ = node.Object.Count;
            string nmTabla_ = "";
            for (int i = 0; i < cantidadTablas_; i++)
            {
                nmTabla_ += node.Object[i].Value + ".";
            }

            listaTablaCRUD.Add("Tabla empleada en instruccion 'Drop Index' = [" + nmTabla_.Substring(0, nmTabla_.Length - 1) + "]");
            listTablaLinea.Add(new TablaScript { nombreTable = "Tabla empleada en instruccion 'Drop Index' = " + nmTabla_.Substring(0, nmTabla_.Length - 1), lineaTabla = ">> Linea = " + node.StartLine.ToString() });
        }
        base.ExplicitVisit(node);
    }

}
