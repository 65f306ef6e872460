/*
 * Models integrated items in three layers. The base has the Empresa, Revenda and id key, the next
 * layer adds integration code, flag, item and date, and the last adds the integration's name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItensIntegradosBaseModel
    {
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// The Range limits are tight: Revenda 100 or Empresa 10000 fails validation.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// IdItemIntegrado
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("ID_ITEM_INTEGRADO")]
        public long IdItemIntegrado { get; set; }
    }

    public class PecItensIntegradosModel : PecItensIntegradosBaseModel
    {
        /// Integracao
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("INTEGRACAO")]
        public int Integracao { get; set; }

        /// Integrado
        [Required]
        [Column("INTEGRADO")]
        public char Integrado { get; set; }

        /// ItemEstoque
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        /// DtaAlteracao
        [Column("DTA_ALTERACAO")]
        public DateTime? DtaAlteracao { get; set; }
    }

    public class PecItensIntegradosIntegracoesModel : PecItensIntegradosModel
    {
        /// NomeIntegracao
        [MaxLength(40)]
        public string NomeIntegracao { get; set; }
    }
}
