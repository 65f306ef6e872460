/*
 * Adds a decimal IPI rate and value for one stock item to the inherited identification fields;
 * ContadorItem may be null.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas;

public class AlterarIpiModel : DadosIdentificacaoAtendimentoModel
{
    public decimal AliquotaIpi { get; set; }
    public decimal ValIpi { get; set; }
    public Nullable<int> ContadorItem { get; set; }
    public int ItemEstoque { get; set; }
}
