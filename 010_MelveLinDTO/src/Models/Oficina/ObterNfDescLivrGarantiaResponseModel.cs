/*
 * Maps two columns: a nullable one-character flag for issuing a free-description warranty invoice,
 * and its transaction type code.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
    {
    public class ObterNfDescLivrGarantiaResponseModel
        {
        [Column("EMITIR_NFDESCLIVR_GARANTIA")]
        public char? EmitirNfdesclivrGarantia { get; set; }

        [Column("TIPO_TRANSACAO_NFDESCLGAR")]
        public string TipoTransacaoNfDescLGar { get; set; }
        }
    }
