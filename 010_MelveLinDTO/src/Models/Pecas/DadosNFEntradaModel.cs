/*
 * Holds the input for importing an incoming invoice: number, series, transaction type, branch,
 * PrecoImportacao and supplier or client, plus an optional date, department and origin button.
 * AtualizaCheckBoxRefereNFCanceladaModel carries only the S/N flag, so that single checkbox can be
 * updated on its own.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class DadosNFEntradaModel : DadosIdentificacaoAtendimentoModel
{
    /// <summary>
    /// Range uses the double overload, so values from 0 through 999999999999 pass and negative
    /// numbers fail.
    /// </summary>
    [Range(0, 999999999999)]
    [Required]
    public long NumeroNotaFiscal { get; set; }
    /// <summary>
    /// The series may have at most five characters, and Required also rejects null, empty and
    /// whitespace-only strings.
    /// </summary>
    [MaxLength(5)]
    [Required]
    public string SerieNotaFiscal { get; set; }
    [Required]
    public string TipoTransacao { get; set; }
    /// <summary>
    /// Required never fails on an int, because an int is never null; 0 passes for Filial,
    /// PrecoImportacao and FornecedorOuCliente.
    /// </summary>
    [Required]
    public int Filial { get; set; }
    [Required]
    public int PrecoImportacao { get; set; }
    [Required]
    public int FornecedorOuCliente { get; set; }
    public char? OrigemBotao { get; set; }
    public DateTime? DataNotaFiscal { get; set; }
    public int? Departamento { get; set; }
    public char ImportarImpostosForaUF { get; set; }
    [RegularExpression("[SN]", ErrorMessage = "N = Não e S = Sim")]
    public char RefereOutraNotaFiscal { get; set; }
    public char? TipoNotaFiscal { get; set; }
}

public class AtualizaCheckBoxRefereNFCanceladaModel : DadosIdentificacaoAtendimentoModel
{
    [RegularExpression("[SN]", ErrorMessage = "N = Não e S = Sim")]
    public char RefereOutraNotaFiscal { get; set; }
}
