/*
 * Defines the request and the response for the incoming-invoice import dialog. The request adds
 * the S/N flag, an optional origin button, the adjustment flag and FatMovimentoCapaRequest invoice
 * data to the identification fields. The response gives the dialog its title and the
 * supplier-or-client label. It also says which fields are editable or visible and carries
 * prefilled values such as number, series and date.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class ImportarNFEntradaRequest : DadosIdentificacaoAtendimentoModel
{
    /// <summary>
    /// Must be exactly one character, S or N; the default char fails.
    /// </summary>
    [RegularExpression("[SN]", ErrorMessage = "N = Não e S = Sim")]
    public char RefereOutraNotaFiscal { get; set; }
    public char? OrigemBotao { get; set; }
    public char AjusteEstorno { get; set; }
    public FatMovimentoCapaRequest DadosNotaFiscal { get; set; }
}

public class ImportarNFEntradaResponse
{
    public string TituloModal { get; set; }
    public char? TipoNotaFiscal { get; set; }
    public string LabelFornecedorOuCliente { get; set; }
    public bool FornecedorOuClienteEditavel { get; set; }
    public bool FilialEditavel { get; set; }
    public int FornecedorOuCliente { get; set; }
    public string TipoTransacao { get; set; }
    public int? Departamento { get; set; }
    public int PrecoImportacao { get; set; }
    public bool PrecoImportacaoVisivel { get; set; }
    public long NumeroNotaFiscal { get; set; }
    [MaxLength(5)]
    [Required]
    public string SerieNotaFiscal { get; set; }
    public DateTime? DataNotaFiscal { get; set; }
}
