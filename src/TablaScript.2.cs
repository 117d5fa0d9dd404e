/// <summary>
/// Pairs a table name with its line text.
/// </summary>
public class TablaScript
{
    public string nombreTable { get; set; }
    public string lineaTabla { get; set; }
}
