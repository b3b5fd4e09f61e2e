namespace Domain.UseCases.Api.Server
{
    /// <summary>
    /// Error codes of the server's replies; 100 to 103 mean bad credentials.
    /// </summary>
    public enum ErrorCode
    {
        InvalidCredentials = 100,
        Banned = 104
    }
}
