/*
 * Extends the inherited identification fields with a client code and a transaction type string.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas;

public class DadosIdentificacaoAtendimentoComClienteModel : DadosIdentificacaoAtendimentoModel
{
    public int Cliente { get; set; }
    public string TipoTransacao { get; set; }
}
