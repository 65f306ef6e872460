/*
 * Editable body of a visit report, extending the key with service order, dates, chassis, client,
 * mechanic, mileage, inspection texts, planned, worked and travel hours, kilometre readings,
 * approval, engine data, send and receipt dates and matrix-reading and oil-analysis details.
 * Column attributes bind each property to its database column name, and MaxLength or Range limit
 * what passes validation. Most fields are nullable, so a record can be held partly filled; Cliente
 * is a plain int limited to eight digits.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class OfiRelatorioVisitaCrudModel : OfiRelatorioVisitaBaseModel
{
    [Column("NRO_OS")]
    public int? NroOs { get; set; }
    [Column("DTA_EMISSAO")]
    public DateTime? DtaEmissao { get; set; }
    /// <summary>
    /// Chassis is capped at 17 characters, the same limit as the chassis in the recall models.
    /// </summary>
    [MaxLength(17), Column("CHASSI")]
    public string Chassi { get; set; }
    /// <summary>
    /// Example: client 123456789 has nine digits, exceeds 99999999 and fails; any negative value
    /// fails the zero lower bound.
    /// </summary>
    [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos"), Column("CLIENTE")]
    public int Cliente { get; set; }
    [Column("MECANICO")]
    public int? Mecanico { get; set; }
    [Column("KILOMETRAGEM")]
    public int? Kilometragem { get; set; }
    [MaxLength(50), Column("LOCAL_INSPECAO")]
    public string LocalInspecao { get; set; }
    [MaxLength(500), Column("DES_DEFEITOS")]
    public string DesDefeitos { get; set; }
    /// <summary>
    /// DesServicos allows up to 1000 characters, twice the 500 of DesDefeitos.
    /// </summary>
    [MaxLength(1000), Column("DES_SERVICOS")]
    public string DesServicos { get; set; }
    [Column("DTA_INICIO")]
    public DateTime? DtaInicio { get; set; }
    [Column("DTA_TERMINO")]
    public DateTime? DtaTermino { get; set; }
    [Column("HORA_PLANEJADA")]
    public double? HoraPlanejada { get; set; }
    [Column("HORA_TRABALHADA")]
    public double? HoraTrabalhada { get; set; }
    [Column("HORA_DESLOCAMENTO")]
    public double? HoraDeslocamento { get; set; }
    [Column("KM_INICIAL")]
    public int? KmInicial { get; set; }
    [Column("KM_FINAL")]
    public int? KmFinal { get; set; }
    /// <summary>
    /// Distancia is a stored value of its own; nothing in this model derives it from KmInicial and
    /// KmFinal.
    /// </summary>
    [Column("DISTANCIA")]
    public int? Distancia { get; set; }
    [Column("APR_CLIENTE")]
    public char? AprCliente { get; set; }
    [MaxLength(50), Column("MUNICIPIO")]
    public string Municipio { get; set; }
    [MaxLength(70), Column("CONTATO_CLIENTE")]
    public string ContatoCliente { get; set; }
    [MaxLength(20), Column("MARCA_MOTOR")]
    public string MarcaMotor { get; set; }
    [MaxLength(20), Column("MODELO_MOTOR")]
    public string ModeloMotor { get; set; }
    [MaxLength(10), Column("SERIE_MOTOR")]
    public string SerieMotor { get; set; }
    [Column("KM_MOTOR")]
    public int? KmMotor { get; set; }
    [Column("DTA_APROVACAO")]
    public DateTime? DtaAprovacao { get; set; }
    [Column("USU_APROVACAO")]
    public int? UsuAprovacao { get; set; }
    [MaxLength(250), Column("DES_PENDENCIA")]
    public string DesPendencia { get; set; }
    [Column("DTA_ENVIO")]
    public DateTime? DtaEnvio { get; set; }
    [Column("DTA_RECEBIMENTO")]
    public DateTime? DtaRecebimento { get; set; }
    /// <summary>
    /// Each matrix-reading flag is a nullable single character, paired with a 250-character text
    /// field.
    /// </summary>
    [Column("RETIRADA_LEITURA_MATRIS")]
    public char? RetiradaLeituraMatris { get; set; }
    [MaxLength(250), Column("OBS_LEITURA_MATRIS")]
    public string ObsLeituraMatris { get; set; }
    [Column("INTERPRETADO_LEITURA_MATRIS")]
    public char? InterpretadoLeituraMatris { get; set; }
    [MaxLength(250), Column("DETALHE_LEITURA_MATRIS")]
    public string DetalheLeituraMatris { get; set; }
    [Column("ENVIA_LEITURA_MATRIS_CLIENTE")]
    public char? EnviaLeituraMatrisCliente { get; set; }
    [MaxLength(250), Column("OBS_ENVIO_LEITURA")]
    public string ObsEnvioLeitura { get; set; }
    [Column("ANALISE_OLEO")]
    public char? AnaliseOleo { get; set; }
    [MaxLength(250), Column("DETALHE_ANALISE_OLEO")]
    public string DetalheAnaliseOleo { get; set; }
}
