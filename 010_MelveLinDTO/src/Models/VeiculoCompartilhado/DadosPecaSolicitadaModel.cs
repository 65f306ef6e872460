/*
 * Groups the numeric identifiers and the Situacao code of a request; only NroLancamento is
 * nullable, so only it may be left unset.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado;

public class DadosPecaSolicitadaModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public int Solicitacao { get; set; }
    public int? NroLancamento { get; set; }
    public int Situacao { get; set; }
}
