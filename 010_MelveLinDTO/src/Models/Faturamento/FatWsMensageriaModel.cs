/*
 * Validates an incoming record: Id is required and must lie in 1..999999999999, and five string
 * fields are capped at 100 characters. In each message {0} is replaced by the field's name, and
 * DtaProcessamentoEvento is optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatWsMensageriaModel
    {
        /// <summary>
        /// The long literal bound selects RangeAttribute's double overload: 1 passes, while 0 and
        /// 1000000000000 fail.
        /// </summary>
        [Required]
        [Range(1, 999999999999, ErrorMessage = "O campo {0} precisa ser um número entre 1 e 999999999999")]
        public long Id { get; set; }

        /// <summary>
        /// Null passes MaxLength; 100 characters pass and 101 fail.
        /// </summary>
        [MaxLength(100, ErrorMessage = "O campo {0} não pode ter mais do que 100 caracteres.")]
        public string TipoProjeto { get; set; }

        [MaxLength(100, ErrorMessage = "O campo {0} não pode ter mais do que 100 caracteres.")]
        public string IdEvento { get; set; }

        [MaxLength(100, ErrorMessage = "O campo {0} não pode ter mais do que 100 caracteres.")]
        public string TipoEvento { get; set; }

        [MaxLength(100, ErrorMessage = "O campo {0} não pode ter mais do que 100 caracteres.")]
        public string IdConta { get; set; }

        [MaxLength(100, ErrorMessage = "O campo {0} não pode ter mais do que 100 caracteres.")]
        public string IdHook { get; set; }

        public DateTime? DtaProcessamentoEvento { get; set; }
    }
}
