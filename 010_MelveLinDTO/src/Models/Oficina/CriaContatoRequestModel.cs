using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Criar ou editar um contato a partir da nota de recebimento
    /// </summary>
    public class CriaContatoRequestModel : PecaDefeituosaBaseModel
    {
        /// <summary>
        /// Tipo de SG
        /// </summary>
        [Required()]
        public int RadionTipoSg { get; set; }

        /// <summary>
        /// Número da Nota Fiscal
        /// </summary>
        [Required()]
        [Range(0, 999999999999)]
        public long NumeroNotaFiscal { get; set; }

        /// <summary>
        /// Usuário
        /// </summary>
        [Required()]
        [Column("USUARIO")]
        public int Usuario { get; set; }
    }
}
