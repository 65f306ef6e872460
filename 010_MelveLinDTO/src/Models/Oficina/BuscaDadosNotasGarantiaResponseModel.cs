using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Response Busca os dados para visualizar na tela a informação de qual a NF de Garantia por DL que será gerada ao encerrar a revisão
    /// </summary>
    public class BuscaDadosNotasGarantiaResponseModel
    {
        /// <summary>
        /// Data de Entrada da NF de Garantia por DL
        /// </summary>
        public DateTime? DtaEntradaSaida { get; set; }

        /// <summary>
        /// Nota Fiscal de Garantia por DL
        /// </summary>
        [Range(0, 999999999999)]
        public long? NumeroNotaFiscal { get; set; }
    }
}
