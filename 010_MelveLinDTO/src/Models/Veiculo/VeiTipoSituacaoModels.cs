/*
 * Declares two shapes for vehicle situation types. One is a lowercase-named triple pairing a
 * situation with a destination situation within a company. The other is a full column-mapped
 * record whose attributes bound each field. Single-character columns hold flags, and optional
 * columns are nullable so a missing value stays distinct from any flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Has the same three members as VeiTipoSituacaoRelacaoModel, under the same lowercase names.
    /// </summary>
    public class VeiTipoSituacaoDestinoModels
    {
        public int empresa { get; set; }
        public string situacao { get; set; }
        public string situacaoDestino { get; set; }
    }

  public class VeiTipoSituacaoModel
  {
    /// <summary>
    /// The range starts at 1 rather than 0 as in several other models here, so company 0 fails
    /// validation.
    /// </summary>
    [Required]
    [Range(1, 999999)]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    /// <summary>
    /// Required rejects null, empty and whitespace-only codes, and MaxLength rejects more than two
    /// characters.
    /// </summary>
    [Required]
    [MaxLength(2)]
    [Column("SITUACAO")]
    public string Situacao { get; set; }

    [Required]
    [MaxLength(40)]
    [Column("DES_SITUACAO")]
    public string DesSituacao { get; set; }

    [Required]
    [Column("LOCALIZACAO")]
    public char Localizacao { get; set; }

    [Required]
    [Column("DISP_VENDA")]
    public char DispVenda { get; set; }

    [Required]
    [Column("DISP_GARANTIA")]
    public char DispGarantia { get; set; }

    [Required]
    [Column("DISP_OUTRA_SAIDA")]
    public char DispOutraSaida { get; set; }

    [Column("ACEITA_LANCAMENTO")]
    public char? AceitaLancamento { get; set; }

    [Column("AUTORIZAR_ABRIR_OS_EXT")]
    public char? AutorizarAbrirOsExt { get; set; }

    [Column("AUTORIZAR_ABRIR_OS_INT")]
    public char? AutorizarAbrirOsInt { get; set; }

    [Column("AUTORIZAR_ABRIR_OS_REV")]
    public char? AutorizarAbrirOsRev { get; set; }

    [Column("AUTORIZAR_ABRIR_OS_GAR")]
    public char? AutorizarAbrirOsGar { get; set; }

    /// <summary>
    /// Range is checked only when a value is present; null passes, and 0 through 999 are accepted.
    /// </summary>
    [Range(0, 999)]
    [Column("PRAZO_CONSIDERA_VD")]
    public int? PrazoConsideraVenda { get; set; }

    [Column("DISP_ENTRADA")]
    public char? DispEntrada { get; set; }

    [MaxLength(30)]
    [Column("STATUS_SALESFORCE")]
    public string StatusSalesforce { get; set; }
  }
}
