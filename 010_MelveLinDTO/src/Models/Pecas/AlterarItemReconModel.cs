/*
 * Adds a single-character ItemRecon flag to the inherited identification fields, for one stock
 * item with an optional ContadorItem.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas;

public class AlterarItemReconModel : DadosIdentificacaoAtendimentoModel
{
    public char ItemRecon { get; set; }
    public Nullable<int> ContadorItem { get; set; }
    public int ItemEstoque { get; set; }
}
