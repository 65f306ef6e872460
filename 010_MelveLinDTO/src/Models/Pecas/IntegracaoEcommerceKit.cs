/*
 * Request and response shapes for linking a kit to e-commerce integrations: lookup by company,
 * revenda and kit, then save, insert, alter and delete. The classes repeat the EMPRESA, REVENDA
 * and KIT fields and differ in whether ID_KIT_INTEGRADO and DTA_ALTERACAO can come from the
 * client. Integrado is limited to S or N wherever it appears.
 */
#nullable disable
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Pecas;

public class ObterIntegracaoEcommerceKitRequestModel
{
    /// <summary>
    /// The lookup request and response classes cap Empresa and Revenda at four digits, 0 to 9999.
    /// The save, insert, alter and delete requests put no Range on them.
    /// </summary>
    [Required, Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos"), Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required, Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos"), Column("REVENDA")]
    public int Revenda { get; set; }

    /// <summary>
    /// Kit has no Range here, so any int, negative ones included, passes validation.
    /// </summary>
    [Required, Column("KIT")]
    public int Kit { get; set; }
}

public class GetIntegracaoEcommerceKitRequestModel
{
    [Required, Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos"), Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required, Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos"), Column("REVENDA")]
    public int Revenda { get; set; }

    [Required, Column("KIT")]
    public int Kit { get; set; }

    /// <summary>
    /// Nullable, unlike the other identifying fields, so a request can omit it.
    /// </summary>
    [Column("ID_KIT_INTEGRADO")]
    public int? IdKitIntegrado { get; set; }
}

public class GetIntegracaoEcommerceKitResponseModel
{
    [Required, Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos"), Column("EMPRESA")]
    public int Empresa { get; set; }

    [Column("ID_KIT_INTEGRADO")]
    public int IdKitIntegrado { get; set; }

    [Column("INTEGRACAO")]
    public decimal Integracao { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S -> Sim N - > Não"), Column("INTEGRADO")]
    public char Integrado { get; set; }

    [Column("KIT")]
    public int Kit { get; set; }

    [Column("NOME_INTEGRACAO")]
    public string NomeIntegracao { get; set; }
}

/// <summary>
/// Has the same members and annotations as GetIntegracaoEcommerceKitResponseModel.
/// </summary>
public class ObterIntegracaoEcommerceKitResponseModel
{
    [Required, Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos"), Column("EMPRESA")]
    public int Empresa { get; set; }

    [Column("ID_KIT_INTEGRADO")]
    public int IdKitIntegrado { get; set; }

    [Column("INTEGRACAO")]
    public decimal Integracao { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S -> Sim N - > Não"), Column("INTEGRADO")]
    public char Integrado { get; set; }


    [Column("KIT")]
    public int Kit { get; set; }

    [Column("NOME_INTEGRACAO")]
    public string NomeIntegracao { get; set; }
}

public class DeleteIntegracaoEcommerceKitRequestModel
{
    [Required, Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required, Column("ID_KIT_INTEGRADO")]
    public int IdKitIntegrado { get; set; }

    /// <summary>
    /// Has no Column attribute, so unlike the other members it is not tied to a database column
    /// name.
    /// </summary>
    public bool PerguntaDeletaRegistro { get; set; }
}

public class SalvarIntegracaoEcommerceKitRequestModel
{
    [Required, Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required, Column("REVENDA")]
    public int Revenda { get; set; }

    [Required, Column("KIT")]
    public int Kit { get; set; }

    /// <summary>
    /// Nullable here, while the insert and alter requests use a plain int for the same column.
    /// </summary>
    [Column("ID_KIT_INTEGRADO")]
    public int? IdKitIntegrado { get; set; }

    [Column("INTEGRACAO")]
    public decimal Integracao { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S -> Sim N - > Não"), Column("INTEGRADO")]
    public char Integrado { get; set; }

    [Column("DTA_ALTERACAO")]
    public DateTime DtaAlteracao { get; set; }
}

public class InserirIntegracaoEcommerceKitRequestModel
{
    [Required, Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required, Column("REVENDA")]
    public int Revenda { get; set; }

    [Required, Column("KIT")]
    public int Kit { get; set; }

    /// <summary>
    /// JsonIgnore keeps this out of JSON in both directions, so a client cannot supply it. It stays
    /// 0 unless code assigns it.
    /// </summary>
    [JsonIgnore, Column("ID_KIT_INTEGRADO")]
    public int IdKitIntegrado { get; set; }

    [Column("INTEGRACAO")]
    public decimal Integracao { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S -> Sim N - > Não"), Column("INTEGRADO")]
    public char Integrado { get; set; }

    /// <summary>
    /// Also ignored by JSON, so it holds DateTime.MinValue until code sets it.
    /// </summary>
    [JsonIgnore, Column("DTA_ALTERACAO")]
    public DateTime DtaAlteracao { get; set; }
}

public class AlterarIntegracaoEcommerceKitRequestModel
{
    [Required, Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required, Column("REVENDA")]
    public int Revenda { get; set; }

    [Required, Column("KIT")]
    public int Kit { get; set; }

    /// <summary>
    /// Not ignored by JSON, unlike in the insert request, so the client can send it.
    /// </summary>
    [Column("ID_KIT_INTEGRADO")]
    public int IdKitIntegrado { get; set; }

    [Column("INTEGRACAO")]
    public decimal Integracao { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "S -> Sim N - > Não"), Column("INTEGRADO")]
    public char Integrado { get; set; }

    /// <summary>
    /// Ignored by JSON as in the insert request, so the client cannot set the change date.
    /// </summary>
    [JsonIgnore, Column("DTA_ALTERACAO")]
    public DateTime DtaAlteracao { get; set; }
}
