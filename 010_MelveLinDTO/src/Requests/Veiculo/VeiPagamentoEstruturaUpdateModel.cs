/*
 * Pairs a VeiPagamentoModel of new values with a VeiPagamentoBaseModel that identifies the record.
 */
namespace MelveLin.DTO.Requests.Veiculo;

public class VeiPagamentoEstruturaUpdateModel
{
    public VeiPagamentoModel NovosDadosRegistro { get; set; }
    public VeiPagamentoBaseModel IdentificadorRegistro { get; set; }
}
