/// <summary>
/// Holds a command's standard output, standard error and exit code, turning null or whitespace-only
/// output into an empty string.
/// </summary>
public sealed class ExecutionSqlCmdResult
{
    public ExecutionSqlCmdResult(string stdOut, string stdErr, int exitCode)
    {
        Out = string.IsNullOrWhiteSpace(stdOut) ? "" : stdOut;
        Error = string.IsNullOrWhiteSpace(stdErr) ? "" : stdErr;
        ExitCode = exitCode;
    }

    public string Out { get; }
    public string Error { get; }
    public int ExitCode { get; }
}
