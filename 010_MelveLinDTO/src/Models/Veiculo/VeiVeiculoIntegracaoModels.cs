/*
 * Maps a vehicle's web-integration columns. A base class holds the company and vehicle key with
 * validation. A derived class adds the web integration id, the last integration time, prices with
 * and without fees, warranty months, and an id plus a status flag for each of five photos. Every
 * added column is nullable or a reference type, so null means the column has no value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;

namespace MelveLin.DTO.Models.Veiculo
{
  /// <summary>
  /// Has the same members and attributes as VeiVeiculoBaseModel but is a separate type.
  /// </summary>
  public class VeiVeiculoIntegracaoBaseModel
  {
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [MaxLength(20)]
    [Column("VEICULO")]
    public string Veiculo { get; set; }
  }

  /// <summary>
  /// Inherits the key validation, so Veiculo must be a non-blank string of at most twenty
  /// characters even when only photo fields are sent.
  /// </summary>
  public class VeiVeiculoIntegracaoModel : VeiVeiculoIntegracaoBaseModel
  {

    [MaxLength(50)]
    [Column("ID_INTEGRACAO_WEB")]
    public string IdIntegracaoWeb { get; set; }

    [Column("DTA_ULTIMA_INTEGRACAO_WEB")]
    public DateTime? DtaUltimaIntegracaoWeb { get; set; }

    [Column("WEB_IGNORA_PORTAL_MONTADORA")]
    public char? WebIgnoraPortalMontadora { get; set; }

    [Column("WEB_VAL_COM_TAXAS")]
    public decimal? WebValComTaxas { get; set; }

    [Column("WEB_VAL_SEM_TAXAS")]
    public decimal? WebValSemTaxas { get; set; }

    [Column("WEB_VAL_ORIGINAL_COM_TAXAS")]
    public decimal? WebValOriginalComTaxas { get; set; }

    [Column("QTD_MESES_GARANTIA")]
    public int? QtdMesesGarantia { get; set; }

    /// <summary>
    /// Each photo id holds up to fifty characters and pairs with the StatusFoto column of the same
    /// position below.
    /// </summary>
    [Column("ID_FOTO_FRENTE")]
    [MaxLength(50)]
    public string IdFotoFrente { get; set; }

    [Column("ID_FOTO_TRASEIRA")]
    [MaxLength(50)]
    public string IdFotoTraseira { get; set; }

    [Column("ID_FOTO_LATERAL")]
    [MaxLength(50)]
    public string IdFotoLateral { get; set; }

    [Column("ID_FOTO_INTERNA")]
    [MaxLength(50)]
    public string IdFotoInterna { get; set; }

    [Column("ID_FOTO_DOCUMENTO")]
    [MaxLength(50)]
    public string IdFotoDocumento { get; set; }

    [Column("STATUS_FOTO_FRENTE")]
    public char? StatusFotoFrente { get; set; }

    [Column("STATUS_FOTO_TRASEIRA")]
    public char? StatusFotoTraseira { get; set; }

    [Column("STATUS_FOTO_LATERAL")]
    public char? StatusFotoLateral { get; set; }

    [Column("STATUS_FOTO_INTERNA")]
    public char? StatusFotoInterna { get; set; }

    [Column("STATUS_FOTO_DOCUMENTO")]
    public char? StatusFotoDocumento { get; set; }
  }
}
