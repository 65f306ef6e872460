namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Returns a RespostaResponse and the int code of the saved client.
/// </summary>
public class ManterDadosClienteResponse
{
    public RespostaResponse Resposta { get; set; }
    public int CodigoCliente { get; set; }
}
