/*
 * Recall campaign record of a company, with campaign code, chassis range, description, model,
 * years, campaign type, stock item, operation code, validity dates, deletion flag, Denatran flag
 * and cause, each bound to a database column by name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class OfiRecallModel
{
    [Required, Column("EMPRESA")]
    public int Empresa { get; set; }

    /// <summary>
    /// Required rejects a null or empty code, so the zero minimum length matters only on the
    /// optional strings.
    /// </summary>
    [Required, StringLength(10, MinimumLength = 0), Column("CAMPANHA")]
    public string Campanha { get; set; }

    [StringLength(20, MinimumLength = 0), Column("CHASSI_INICIAL")]
    public string ChassiInicial { get; set; }

    [StringLength(20, MinimumLength = 0), Column("CHASSI_FINAL")]
    public string ChassiFinal { get; set; }

    [Required, StringLength(400, MinimumLength = 0), Column("DES_RECALL")]
    public string DesRecall { get; set; }

    [StringLength(20, MinimumLength = 0), Column("MODELO")]
    public string Modelo { get; set; }

    [Column("ANO_FABRICACAO")]
    public int? AnoFabricacao { get; set; }

    [Column("ANO_MODELO")]
    public int? AnoModelo { get; set; }

    /// <summary>
    /// The pattern must match the whole value, so only a single C, O or V passes; a null or empty
    /// value is rejected by Required, not by the pattern.
    /// </summary>
    [Required, RegularExpression("[COV]", ErrorMessage = "C -> CHAMADA  O -> OFICINA  V -> ATENDIMENTO ESPECIAL"), Column("TIPO_CAMPANHA")]
    public string TipoCampanha { get; set; }

    [Column("ITEM_ESTOQUE")]
    public int? ItemEstoque { get; set; }

    [StringLength(20, MinimumLength = 0), Column("COD_OPERACAO")]
    public string CodOperacao { get; set; }

    [Column("DTA_INICIO")]
    public DateTime? DataInicio { get; set; }

    [Column("DTA_FIM")]
    public DateTime? DataFim { get; set; }

    /// <summary>
    /// Excluido is a string of at most one character, while EnviadoDenatran below is a nullable
    /// char.
    /// </summary>
    [Column("EXCLUIDO")]
    [StringLength(1,MinimumLength = 0)]
    public string Excluido { get; set; }


    [Column("ENVIADO_DENATRAN")]
    public char? EnviadoDenatran { get; set; }

    [Column("CAUSA")]
    [StringLength(400,MinimumLength = 0)]
    public string Causa { get; set; }
}
