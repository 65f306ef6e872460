/*
 * Groups the dealer organisation models. DealerModelAPI reads an organisation from JSON together
 * with its childOrg list. DealerModel and DealerParametersModel hold the same organisation fields
 * flattened beside Empresa and Revenda. ChildOrg repeats the five organisation fields but has no
 * childOrg of its own, so only one level of children is read.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Dealer
{
    /// <summary>
    /// Per Empresa and Revenda defaults; the string settings start empty rather than null.
    /// </summary>
    public class PriralorParams
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int FamiliaDefault { get; set; }
        public string ModeloServico { get; set; } = string.Empty;
        public string FormulaDefault { get; set; } = string.Empty;
        public int UsuarioDefault { get; set; }
        public int TipoContatoDefault { get; set; }
        public int SubTipoContatoDefault { get; set; }
        public int FormaContatoDefault { get; set; }
        public int UsuarioNotificado { get; set; }
        public int DepartamentoDefault { get; set; }
    }

    public class ChildOrg
    {
        [JsonPropertyName("orgName")]
        public string? OrgName { get; set; }

        [JsonPropertyName("orgCode")]
        public string? OrgCode { get; set; }

        [JsonPropertyName("orgClass")]
        public string? OrgClass { get; set; }

        [JsonPropertyName("registerTaxNo")]
        public string? RegisterTaxNo { get; set; }

        [JsonPropertyName("upperOrgCode")]
        public string? UpperOrgCode { get; set; }
    }

    /// <summary>
    /// Empresa and Revenda are strings here but ints in the other models of this file, so copying
    /// between them needs a conversion.
    /// </summary>
    public class DealerModel
    {
        public string? Empresa { get; set; }
        public string? Revenda { get; set; }
        public string? OrgCode { get; set; }
        public string? OrgName { get; set; }
        public string? OrgClass {  get; set; }        
        public string? RegisterTaxNo { get; set; }
        public string? UpperOrgCode { get; set; }        
    }

    public class DealerModelAPI
    {
        [JsonPropertyName("orgName")]
        public string? OrgName { get; set; }

        [JsonPropertyName("orgCode")]
        public string? OrgCode { get; set; }

        [JsonPropertyName("orgClass")]
        public string? OrgClass { get; set; }

        [JsonPropertyName("registerTaxNo")]
        public string? RegisterTaxNo { get; set; }

        [JsonPropertyName("upperOrgCode")]
        public string? UpperOrgCode { get; set; }

        /// <summary>
        /// Stays null when the response has no childOrg field, while an empty list means the field
        /// was present but empty.
        /// </summary>
        [JsonPropertyName("childOrg")]
        public List<ChildOrg> ChildOrg { get; set; }
    }

    /// <summary>
    /// Has the same AppId and AppSecret fields as AuthenticationModel next to a dealer's
    /// organisation fields. OrgCode and OrgClass have no default, so they are null when unset,
    /// while the other strings start empty.
    /// </summary>
    public class DealerParametersModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string AppId { get; set; } = string.Empty;
        public string AppSecret { get; set; } = string.Empty;
        public string OrgName { get; set; } = string.Empty;
        public string OrgCode { get; set; }
        public string OrgClass { get; set; }
        public string RegisterTaxNo { get; set; } = string.Empty;
        public string UpperOrgCode { get; set; } = string.Empty;
        public string DealerCode { get; set; } = string.Empty;
    }

    /// <summary>
    /// Carries just the Empresa and Revenda pair that the other models here repeat.
    /// </summary>
    public class EmpresaRevenda
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
