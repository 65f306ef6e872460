/*
 * Adds TextoPadrao and an int Codigo to VeiDescricaoPadraoBaseModel.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiDescricaoPadraoModel : VeiDescricaoPadraoBaseModel
    {

        /// <summary>
        /// Maps TextoPadrao to the TEXTO_PADRAO column for mappers that read this attribute; Codigo
        /// has no such mapping.
        /// </summary>
        [Column("TEXTO_PADRAO")]
        public string TextoPadrao { get; set; }
        public int Codigo { get; set; }
    }
}
