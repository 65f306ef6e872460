using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Importar OS
    /// </summary>
    public class ImportarOsRequestModel : PecaDefeituosaBaseModel
    {
        /// <summary>
        /// Número da OS
        /// </summary>
        [Required()]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        /// <summary>
        /// Número da nota fiscal de lançamento
        /// </summary>
        [Column("NRO_LANCAMENTO")]
        public int? NroLancamento { get; set; }

        /// <summary>
        /// Pergunta
        /// </summary>
        public string? PerguntaInformeNroSg { get; set; }

    }
}
