/*
 * Plain data holder of one timestamp and five text fields, with no logic or validation.
 */
using System;

public class Lanvania_Install
{
    public DateTime fecha { get; set; }
    public string instalador { get; set; }
    public string usuario { get; set; }
    public string resultado { get; set; }
    public string data_input { get; set; }
    public string excepcion { get; set; }
}
