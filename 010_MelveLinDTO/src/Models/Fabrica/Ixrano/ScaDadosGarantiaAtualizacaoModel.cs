/*
 * Holds the shared fields of a warranty update record on top of its key. The code and id variants
 * derive from this class.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaDadosGarantiaAtualizacaoModel : ScaDadosGarantiaAtualizacaoBaseModel
    {
        /// <summary>
        /// IdGarantia is nullable, so Required rejects a missing value here. It would not do so for
        /// a non-nullable type.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_GARANTIA")]
        public long? IdGarantia { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("SEQUENCIA")]
        public int Sequencia { get; set; }

        /// <summary>
        /// A non-nullable DateTime always satisfies Required. An unset value stays
        /// DateTime.MinValue and still passes validation.
        /// </summary>
        [Required]
        [Column("DTA_CADASTRO")]
        public DateTime DtaCadastro { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO_CADASTRO")]
        public int UsuarioCadastro { get; set; }

        public ScaDadosGarantiaAtualizacaoModel() { }
    }
}
