/*
 * Holds the input for confirming a service. It extends the inherited identification fields with
 * the client, the invoice client, the salesperson, the total, the transaction type and the
 * FatMovimentoCapaResponse invoice data. Optional integers for payment codes, reason, client type,
 * address number and contact form stay null when no value is supplied.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class DadosConfirmacaoAtendimento : DadosIdentificacaoAtendimentoModel
{
    public bool RetornaModalCondicaoPagamento { get; set; }
    public bool ConsiderarCustoFinanceiro { get; set; }
    public bool SomaIcmsNormalEmNotaPecaImportada { get; set; }
    public int Cliente { get; set; }
    public int ClienteNotaFiscal { get; set; }
    public char AjusteEstorno { get; set; }
    public MelveLin.DTO.Models.Geral.FatMovimentoCapaResponse DadosNotaFiscal { get; set; }
    public string TipoTransacao { get; set; }
    public char? TipoVenda { get; set; }
    public decimal ValorTotal { get; set; }
    public int Vendedor { get; set; }
    public int? CodigoPagamentoPCC { get; set; }
    public int? CodigoPagamentoIR { get; set; }
    /// <summary>
    /// RegularExpression must match the whole value, so the char has to be exactly S or N; an unset
    /// char ('\0') fails as well.
    /// </summary>
    [RegularExpression("[SN]", ErrorMessage = "N = Não e S = Sim")]
    public char RefereOutraNotaFiscal { get; set; }
    public int? Motivo { get; set; }
    public int? TipoCliente { get; set; }
    public int? NroEndereco { get; set; }
    public int? FormaContato { get; set; }
}
