/// <summary>
/// Pairs a labelled table name with the text of its script line.
/// </summary>
public class TablaScript
{
    public string nombreTable { get; set; }
    public string lineaTabla { get; set; }
}
