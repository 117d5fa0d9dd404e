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

        // When a FROM clause is present, the name after DELETE may be the alias of one of its
        // tables, joins included, and that table is taken (see TablaDestino). A target that is not
        // a named table (a table variable, say) gives null and is skipped, as in the Insert visit.
        if (node?.DeleteSpecification?.FromClause != null)
        {
            NTR_ = TablaDestino(node.DeleteSpecification.Target as NamedTableReference, node.DeleteSpecification.FromClause.TableReferences);
        }
        else
        {
            NTR_ = node?.DeleteSpecification?.Target as NamedTableReference;
        }

        // The name parts are joined with a trailing dot that the Substring calls below cut off, so
        // "dbo" and "T1" give "dbo.T1". A name with no parts would leave an empty string, and
        // Substring(0, -1) would throw.
        if (NTR_ != null)
        {
            int cantidadTablas_ = NTR_.SchemaObject.Count;
            string nmTabla_ = "";
            for (int i = 0; i < cantidadTablas_; i++)
            {
                nmTabla_ += NTR_?.SchemaObject[i].Value + ".";
            }

            listaTablaCRUD.Add("Tabla empleada en instruccion 'Delete' = [" + nmTabla_.Substring(0, nmTabla_.Length - 1) + "]");
            listTablaLinea.Add(new TablaScript { nombreTable = "Tabla empleada en instruccion 'Delete' = " + nmTabla_.Substring(0, nmTabla_.Length - 1), lineaTabla = ">> Linea = " + node.StartLine.ToString() });
        }
        // Calling the base visit keeps the walk going into child fragments, so statements nested
        // inside this one are visited as well.
        base.ExplicitVisit(node);
    }
    public override void ExplicitVisit(InsertStatement node)
    {
        // An insert whose target is not a named table (a table variable, for example) is skipped
        // rather than throwing.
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
            // This uses the same rule as Delete: with a FROM clause, the table that the name after
            // UPDATE names or aliases is reported, and a non-named target is skipped.
            NTR_ = TablaDestino(node.UpdateSpecification.Target as NamedTableReference, node.UpdateSpecification.FromClause.TableReferences);
        }
        else
        {
            NTR_ = node?.UpdateSpecification?.Target as NamedTableReference;
        }

        if (NTR_ != null)
        {
            int cantidadTablas_ = NTR_.SchemaObject.Count;
            string nmTabla_ = "";
            for (int i = 0; i < cantidadTablas_; i++)
            {
                nmTabla_ += NTR_?.SchemaObject[i].Value + ".";
            }

            listaTablaCRUD.Add("Tabla empleada en instruccion 'Update' = [" + nmTabla_.Substring(0, nmTabla_.Length - 1) + "]");
            listTablaLinea.Add(new TablaScript { nombreTable = "Tabla empleada en instruccion 'Update' = " + nmTabla_.Substring(0, nmTabla_.Length - 1), lineaTabla = ">> Linea = " + node.StartLine.ToString() });
        }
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

    /// <summary>
    /// The table of the FROM clause, joins included, whose alias is the target named after DELETE
    /// or UPDATE. A target that no alias names is the table itself; a null target stays null.
    /// </summary>
    private static NamedTableReference TablaDestino(NamedTableReference destino_, IList<TableReference> tablasFrom_)
    {
        foreach (TableReference tabla_ in tablasFrom_)
        {
            NamedTableReference encontrada_ = tabla_ is JoinTableReference union_
                ? TablaDestino(destino_, new[] { union_.FirstTableReference, union_.SecondTableReference })
                : tabla_ as NamedTableReference;
            if (encontrada_?.Alias != null && destino_?.SchemaObject.Count == 1 && string.Equals(encontrada_.Alias.Value, destino_.SchemaObject.BaseIdentifier.Value, System.StringComparison.OrdinalIgnoreCase))
            {
                return encontrada_;
            }
        }
        return destino_;
    }

}
