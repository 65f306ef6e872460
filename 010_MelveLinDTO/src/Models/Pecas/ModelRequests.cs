/*
 * Request and response shapes for integration records keyed by EMPRESA, REVENDA and GRUPO, with
 * ID_GRUPO_INTEGRADO identifying one stored record. [Column] ties each property to a table column,
 * data annotations bound the inputs, and Newtonsoft.Json's [JsonIgnore] keeps some fields out of
 * request bodies. The same columns reappear across classes under different property names,
 * nullability and JSON handling, so mapping code must pair them by column rather than by property
 * name.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class ObterIntegracaoEcommerceGrupoRequestModel
    {
        /// <summary>
        /// Range(0, 9999) accepts 0 through 9999 inclusive, so 10000 or any negative value fails
        /// with the four-digit message.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Column("GRUPO")]
        public int Grupo { get; set; }
    }
    /// <summary>
    /// Same three keys as ObterIntegracaoEcommerceGrupoRequestModel plus an ID_GRUPO_INTEGRADO that
    /// is nullable, so a request may leave it out.
    /// </summary>
    public class GetIntegracaoEcommerceGrupoRequestModel
    {
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Column("GRUPO")]
        public int Grupo { get; set; }
        [Column("ID_GRUPO_INTEGRADO")]
        public int? IdGrupoIntegrado { get; set; }
    }
    public class GetIntegracaoEcommerceGrupoResponseModel
    {
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("ID_GRUPO_INTEGRADO")]
        public int IdGrupoIntegrado { get; set; }
        [Column("INTEGRACAO")]
        public decimal Integracao { get; set; }
        /// <summary>
        /// RegularExpressionAttribute must match the whole string form of the char, so only 'S' or
        /// 'N' pass, while 's' or 'X' fail.
        /// </summary>
        [Column("INTEGRADO")]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim N - > Não")]
        public char Integrado { get; set; }
        [Column("GRUPO")]
        public int Grupo { get; set; }
        [Column("NOME_INTEGRACAO")]
        public string NomeIntegracao { get; set; }
    }
    public class ObterIntegracaoEcommerceGrupoResponseModel
    {
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// IdKitIntegrado is bound to ID_GRUPO_INTEGRADO, the column
        /// GetIntegracaoEcommerceGrupoResponseModel exposes as IdGrupoIntegrado, so a mapping that
        /// goes by property name will not pair the two.
        /// </summary>
        [Column("ID_GRUPO_INTEGRADO")]
        public int IdKitIntegrado { get; set; }
        [Column("INTEGRACAO")]
        public decimal Integracao { get; set; }
        [Column("INTEGRADO")]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim N - > Não")]
        public char Integrado { get; set; }
        [Column("GRUPO")]
        public int Grupo { get; set; }
        [Column("NOME_INTEGRACAO")]
        public string NomeIntegracao { get; set; }
    }
    public class DeleteIntegracaoEcommerceGrupoRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("ID_GRUPO_INTEGRADO")]
        public int IdGrupoIntegrado { get; set; }
        /// <summary>
        /// Has no [Column] attribute, so this flag travels with the request but is not tied to a
        /// table column.
        /// </summary>
        public bool PerguntaDeletaRegistro { get; set; }
    }
    public class SalvarIntegracaoEcommerceGrupoRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Column("GRUPO")]
        public int Grupo { get; set; }
        /// <summary>
        /// Nullable here, unlike in the insert and alter models, so one save request can arrive
        /// with or without an existing record id.
        /// </summary>
        [Column("ID_GRUPO_INTEGRADO")]
        public int? IdGrupoIntegrado { get; set; }
        [Column("INTEGRACAO")]
        public decimal Integracao { get; set; }
        [Column("INTEGRADO")]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim N - > Não")]
        public char Integrado { get; set; }
        /// <summary>
        /// Not marked [JsonIgnore], so unlike in the insert and alter models the caller's JSON can
        /// set DTA_ALTERACAO.
        /// </summary>
        [Column("DTA_ALTERACAO")]
        public DateTime DtaAlteracao { get; set; }
    }
    public class InserirIntegracaoEcommerceGrupoRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Column("GRUPO")]
        public int Grupo { get; set; }
        /// <summary>
        /// Newtonsoft.Json skips this property when reading and writing JSON, so any value in the
        /// request body is dropped and the id stays 0 until code assigns it.
        /// </summary>
        [JsonIgnore]
        [Column("ID_GRUPO_INTEGRADO")]
        public int IdGrupoIntegrado { get; set; }
        [Column("INTEGRACAO")]
        public decimal Integracao { get; set; }
        [Column("INTEGRADO")]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim N - > Não")]
        public char Integrado { get; set; }
        /// <summary>
        /// Also ignored by Newtonsoft.Json, so a client cannot supply the change date and it holds
        /// DateTime.MinValue until code sets it.
        /// </summary>
        [JsonIgnore]
        [Column("DTA_ALTERACAO")]
        public DateTime DtaAlteracao { get; set; }
    }
    public class AlterarIntegracaoEcommerceGrupoRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Column("GRUPO")]
        public int Grupo { get; set; }
        /// <summary>
        /// Non-nullable and serialized, so the alter request carries the id of the record it
        /// targets, and an omitted value binds as 0.
        /// </summary>
        [Column("ID_GRUPO_INTEGRADO")]
        public int IdGrupoIntegrado { get; set; }
        [Column("INTEGRACAO")]
        public decimal Integracao { get; set; }
        [Column("INTEGRADO")]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim N - > Não")]
        public char Integrado { get; set; }
        /// <summary>
        /// Ignored by Newtonsoft.Json as in the insert model, so the change date comes from code
        /// rather than from the request.
        /// </summary>
        [JsonIgnore]
        [Column("DTA_ALTERACAO")]
        public DateTime DtaAlteracao { get; set; }
    }
}
