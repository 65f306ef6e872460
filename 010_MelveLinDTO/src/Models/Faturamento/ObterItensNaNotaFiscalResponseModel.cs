using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Contém os itens da nota fiscal
    /// </summary>
    public class ObterItensNaNotaFiscalResponseModel
    {
        /// <summary>
        /// Ordem da Nota Fiscal.
        /// </summary>
        public int Ordem { get; set; }

        /// <summary>
        /// Descrição do Serviço.
        /// </summary>
        [MaxLength(300)]
        public string Descricao { get; set; }

        /// <summary>
        /// Quantidade de Itens na Nota.
        /// </summary>
        public double Quantidade { get; set; }

        /// <summary>
        /// Valor unitario do Item.
        /// </summary>
        public decimal ValUnitariolNotaItem { get; set; }

        /// <summary>
        /// Valor total do Item na Nota.
        /// </summary>
        public decimal ValTotalNotaItem { get; set; }

        /// <summary>
        /// Calculado.
        /// </summary>
        public string Calculado { get; set; }

        /// <summary>
        /// Tem ICMS Retido à Recolher.
        /// </summary>
        public char? TemIcmsretArecolher { get; set; }
    }
}
