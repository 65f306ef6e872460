/*
 * Carries a result code and message text back to callers.
 */
namespace MelveLin.Seguranca.Modulo;

public class BusBaseResponse
{
    public string ErrorCode { get; set; }

    public string ErrorMessage { get; set; }
}
