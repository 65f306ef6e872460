/*
 * Describes a document-generation record, with validation limits on its fields and a column name
 * attached to each property.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado;

public class RetornoGerDocumento
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    /// <summary>
    /// The upper bound 9999999999 does not fit in an int, so this Range resolves to its double
    /// overload; a Documento of 10000000000 fails.
    /// </summary>
    [Required]
    [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    [Column("DOCUMENTO")]
    public long Documento { get; set; }

    /// <summary>
    /// Despite the nullable string? type, Required still rejects a null or blank Descricao, and the
    /// same holds for the file and directory fields below.
    /// </summary>
    [Required]
    [MaxLength(40)]
    [Column("DESCRICAO")]
    public string? Descricao { get; set; }

    [Required]
    [Column("TIPO")]
    public char Tipo { get; set; }

    [Required]
    [MaxLength(100)]
    [Column("ARQUIVO_ENTRADA")]
    public string? ArquivoEntrada { get; set; }

    [Required]
    [MaxLength(100)]
    [Column("DIRETORIO_SAIDA")]
    public string? DiretorioSaida { get; set; }

    [Required]
    [MaxLength(30)]
    [Column("NOME_ARQ_SAIDA")]
    public string? NomeArqSaida { get; set; }

    /// <summary>
    /// Both flags are nullable chars with no rules, so either may be left null.
    /// </summary>
    [Column("EDITAR_ARQUIVO_SAIDA")]
    public char? EditarArquivoSaida { get; set; }

    [Column("USA_MICROSOFT_WORD")]
    public char? UsaMicrosoftWord { get; set; }
}
