using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Request para Salvar o modal com o cliente e o operador
    /// </summary>
    public class SalvarClienteContatoModalRequestModel : PecaDefeituosaBaseModel
    {
        /// <summary>
        /// Contato
        /// </summary>
        [Required()]
        [Column("CONTATO")]
        public int Contato { get; set; }

        /// <summary>
        /// Cliente
        /// </summary>
        [Required()]
        [Column("CLIENTE")]
        public int Cliente { get; set; }
    }
}
