/*
 * Adds the optional columns of the row to the four base keys. Every added field is nullable, so a
 * missing database value maps to null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW;

public class VwbVendaNormalOsModel : VwbVendaNormalOsBaseModel
{
    [Column("TIPO_CONSUMO")]
    public int? TipoConsumo { get; set; }

    [Column("QUANTIDADE")]
    public int? Quantidade { get; set; }

    [Column("CASA_DECIMAL")]
    public int? CasaDecimal { get; set; }

    /// <summary>
    /// Single-character flag columns such as IndicadorVenda, Incluido, Sinal, AtualizaDemanda and
    /// QtdFracionadaVerificada use char?, so an unset flag is null rather than '\0'.
    /// </summary>
    [Column("INDICADOR_VENDA")]
    public char? IndicadorVenda { get; set; }

    [Column("DTA_DOCUMENTO")]
    public DateTime? DtaDocumento { get; set; }

    [Column("DTA_GERACAO_1")]
    public DateTime? DtaGeracao1 { get; set; }

    [Column("DTA_GERACAO_2")]
    public DateTime? DtaGeracao2 { get; set; }

    [Column("DTA_TRANSMISSAO")]
    public DateTime? DtaTransmissao { get; set; }

    [Column("NUM_TRANSMISSAO")]
    public int? NumTransmissao { get; set; }

    [Column("INCLUIDO")]
    public char? Incluido { get; set; }

    [Column("SINAL")]
    public char? Sinal { get; set; }

    [Column("TIPO_SAIDA")]
    public int? TipoSaida { get; set; }

    /// <summary>
    /// MaxLength(15) applies only when the object is validated, and a null DesSaida passes.
    /// </summary>
    [MaxLength(15)]
    [Column("DES_SAIDA")]
    public string DesSaida { get; set; }

    [Column("ATUALIZA_DEMANDA")]
    public char? AtualizaDemanda { get; set; }

    [Column("QTD_FRACIONADA_VERIFICADA")]
    public char? QtdFracionadaVerificada { get; set; }
}
