/*
 * Consent row for a client: the three inherited keys plus DIREITO_ESQUECIMENTO, USUARIO, an
 * optional DTA_ALTERACAO and four nullable LIBERA flags. It has no OCORRENCIA, text or document
 * columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento;

public class FatClienteLgpdModel : FatClienteLgpdBaseModel
{
    [Required]
    [Column("DIREITO_ESQUECIMENTO")]
    public char DireitoEsquecimento { get; set; }

    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    [Column("USUARIO")]
    public int Usuario { get; set; }

    /// <summary>
    /// Nullable, so a consent row may have no change timestamp.
    /// </summary>
    [Column("DTA_ALTERACAO")]
    public DateTime? DtaAlteracao { get; set; }

    [Column("LIBERA_ATENDBALCAO")]
    public char? LiberaAtendbalcao { get; set; }

    [Column("LIBERA_ATENDOFICINA")]
    public char? LiberaAtendoficina { get; set; }

    [Column("LIBERA_ATENDVEICULOS")]
    public char? LiberaAtendveiculos { get; set; }

    [Column("LIBERA_ADIANTAMENTO")]
    public char? LiberaAdiantamento { get; set; }
}
