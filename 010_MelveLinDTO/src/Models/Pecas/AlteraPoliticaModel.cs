/*
 * Adds an integer Politica and three boolean tax and cost switches to the inherited
 * DadosIdentificacaoAtendimentoModel identification fields.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas;

public class AlteraPoliticaModel : DadosIdentificacaoAtendimentoModel
{
    public bool SomaIcmsNormalEmNotaPecaImportada { get; set; }
    public bool ConsiderarCustoFinanceiro { get; set; }
    public bool CalculaIcmsRetidoDevolucao { get; set; }
    public int Politica { get; set; }
}
