/*
 * Six text fields for company, dealer, title, duplicate, client and type. These are the same parts
 * as the UsadoCp columns of VeiPagamentoModel, but every one is a string.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class SeparaPropostasResult
{
    public string UsadoEmp { get; set; }
    public string UsadoRev { get; set; }
    public string UsadoTitulo { get; set; }
    public string UsadoDup { get; set; }
    public string UsadoCliente { get; set; }
    public string UsadoTipo { get; set; }
}
