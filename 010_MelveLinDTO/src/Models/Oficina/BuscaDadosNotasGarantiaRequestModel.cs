using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{    
    /// <summary>
    /// Busca os dados para visualizar na tela a informação de qual a NF de Garantia por DL que será gerada ao encerrar a revisão
    /// </summary>
    public class BuscaDadosNotasGarantiaRequestModel
    {        
        /// <summary>
        /// Empresa
        /// </summary>
        [Required()]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda
        /// </summary>
        [Required()]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Tipo de transação NF Dev por Lote
        /// </summary>
        [Required()]
        [Column("TIPO_TRANSACAO_NFDESCLGAR")]
        public string TipoTransacaoNfDescLGar { get; set; }

        /// <summary>
        /// Número da OS
        /// </summary>
        [Required()]
        [Column("NRO_OS")]
        public int NroOs { get; set; }
    }
}
