/*
 * Filter for tools linked to a service order, on top of the inherited Empresa and Revenda.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class BuscaFerramentaComissaoFIRequestModel : NotaComissaoFIBaseModel
    {

        /// <summary>
        /// Range admits 0 through 9999999, so 10000000 fails and so does any negative number.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NumeroOS { get; set; }

        /// <summary>
        /// MaxLength(3) rejects "ABCD" and lets null through. The property name differs from its
        /// TIPO_TRANSACAO column.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoOperacao { get; set; }

        [Column("FERRAMENTA")]
        public string Ferramenta { get; set; }

        [Column("DES_FERRAMENTA")]
        public string DesFerramenta { get; set; }

        [Column("MECANICO")]
        public long? Mecanico { get; set; }
    }
}
