using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Request da Busca da Observação na tela de revisão
    /// </summary>
    public class BuscaObsConFichaPorOSRequestModel : PecaDefeituosaBaseModel
    {
        /// <summary>
        /// Número da OS
        /// </summary>
        [Required()]
        [Column("NRO_OS")]
        public int NroOs { get; set; }
    }
}
