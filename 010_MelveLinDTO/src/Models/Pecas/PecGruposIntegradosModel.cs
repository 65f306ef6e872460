/*
 * Models for listing, creating, altering and deleting integrated-group records. Every class
 * derives from PecGruposIntegradosBaseModel, so Empresa and Revenda are required on each one. The
 * listing model holds ID_GRUPO_INTEGRADO and GRUPO as strings, while the request models hold them
 * as int. INTEGRACAO is an int in the listing but a string in the alter and create requests, so
 * values must be converted when moving between these types.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecGruposIntegradosBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    public class PecGruposIntegradosModel : PecGruposIntegradosBaseModel
    {
        [Column("ID_GRUPO_INTEGRADO")]
        public string IdGrupoIntegrado { get; set; }
        [Column("INTEGRADO")]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char Integrado { get; set; }
        [Required]
        [Column("GRUPO")]
        public string IdGrupo { get; set; }
        [Column("INTEGRACAO")]
        public int Integracao { get; set; }
        /// <summary>
        /// Unlike the other columns here, this one is qualified with the PEC_INTEGRACOES prefix
        /// instead of being a bare column name.
        /// </summary>
        [Column("PEC_INTEGRACOES.NOME_INTEGRACAO")]
        public string NomeIntegracao { get; set; }
    }
    public class DeletePecGruposIntegradosRequestModel : PecGruposIntegradosBaseModel
    {
        /// <summary>
        /// Holds the record id without a [Column] mapping, and the confirmation flag below it
        /// accepts only 'S' or 'N'.
        /// </summary>
        public int Identificador { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char PerguntaUsuarioNaoPossuiRevendaPadraoConfigurada { get; set; }
    }
    public class AlteraPecGruposIntegradosRequestModel : PecGruposIntegradosBaseModel
    {
        [Required]
        [Column("ID_GRUPO_INTEGRADO")]
        public int Identificador { get; set; }
        [Required]
        [Column("GRUPO")]
        public int IdGrupo { get; set; }
        [Column("INTEGRADO")]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char Integrado { get; set; }
        [Column("INTEGRACAO")]
        public string Integracao { get; set; }
        /// <summary>
        /// Required and serialized, so the alter request itself supplies DTA_ALTERACAO.
        /// </summary>
        [Required]
        [Column("DTA_ALTERACAO")]
        public DateTime DataAlteracao { get; set; }
    }
    public class BuscaPecGruposIntegradosRequestModel : PecGruposIntegradosBaseModel
    {
        [Required]
        [Column("GRUPO")]
        public int Grupo { get; set; }
    }
    public class CriaRegistroPecGruposIntegradosRequestModel : PecGruposIntegradosBaseModel
    {
        /// <summary>
        /// Newtonsoft.Json ignores this id, so a create request cannot set it and it stays 0 until
        /// code assigns one.
        /// </summary>
        [Column("ID_GRUPO_INTEGRADO")]
        [JsonIgnore]
        public int IdGrupoIntegrado { get; set; }
        [Required]
        [Column("GRUPO")]
        public int IdGrupo { get; set; }
        [Column("INTEGRADO")]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char Integrado { get; set; }
        [Required]
        [Column("INTEGRACAO")]
        public string Integracao { get; set; }
        /// <summary>
        /// Maps to DTA_ALTERACAO under a different name than DataAlteracao in the alter model, and
        /// it is not ignored, so JSON can set it.
        /// </summary>
        [Column("DTA_ALTERACAO")]
        public DateTime DataHoraAtual { get; set; }
    }
}
