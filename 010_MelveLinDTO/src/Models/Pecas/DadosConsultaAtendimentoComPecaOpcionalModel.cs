/*
 * Adds an optional ContadorItem and ItemEstoque to the identification fields, so a query may name
 * one item or none.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas;

public class DadosConsultaAtendimentoComPecaOpcionalModel : DadosIdentificacaoAtendimentoModel
{
    public Nullable<int> ContadorItem { get; set; }
    public Nullable<int> ItemEstoque { get; set; }
}
