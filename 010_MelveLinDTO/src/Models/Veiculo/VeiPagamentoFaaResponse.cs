/*
 * Return message plus a flag, false by default, for opening the advance modal.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class VeiPagamentoFaaResponse
{
    public string MensagemRetorno { get; set; }
    public bool AbreModalAdiantamento { get; set; } = false;
}
