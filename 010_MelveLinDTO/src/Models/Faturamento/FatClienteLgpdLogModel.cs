/*
 * Full log row: the four inherited keys plus DIREITO_ESQUECIMENTO, USUARIO, an optional timestamp
 * and text, an optional binary DOCUMENTO, and four nullable LIBERA flags.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento;

public class FatClienteLgpdLogModel : FatClienteLgpdLogBaseModel
{
    [Required]
    [Column("DIREITO_ESQUECIMENTO")]
    public char DireitoEsquecimento { get; set; }

    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    [Column("USUARIO")]
    public int Usuario { get; set; }

    [Column("DTA_OCORRENCIA")]
    public DateTime? DtaOcorrencia { get; set; }
    
    /// <summary>
    /// Validation rejects descriptions longer than 4000 characters.
    /// </summary>
    [MaxLength(4000)]
    [Column("DES_OCORRENCIA")]
    public string? DesOcorrencia { get; set; }
    
    /// <summary>
    /// A MaxLength of -1 sets no fixed length limit on the byte array.
    /// </summary>
    [MaxLength(-1)]
    [Column("DOCUMENTO")]
    public byte[]? Documento { get; set; }
    
    /// <summary>
    /// The four LIBERA flags are nullable, so a log row may leave any of them unset.
    /// </summary>
    [Column("LIBERA_ATENDBALCAO")]
    public char? LiberaAtendbalcao { get; set; }

    [Column("LIBERA_ATENDOFICINA")]
    public char? LiberaAtendoficina { get; set; }

    [Column("LIBERA_ATENDVEICULOS")]
    public char? LiberaAtendveiculos { get; set; }

    [Column("LIBERA_ADIANTAMENTO")]
    public char? LiberaAdiantamento { get; set; }
}
