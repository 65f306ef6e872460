using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Model de resposta Busca e Salva os dados base da nota fiscal
    /// </summary>
    public class BuscaSalvarNotaFiscalResponseModel
    {
        /// <summary>
        /// Total mercadoria
        /// </summary>
        public double TotalMercadoria { get; set; }

        /// <summary>
        /// Transação
        /// </summary>
        public string Transacao { get; set; }

        /// <summary>
        /// Data da NF de Garantia por Devolução de Mercadoria
        /// </summary>
        public DateTime? DtaNotaGarantiaDL { get; set; }

        /// <summary>
        /// NF Garantia por devolução de mercadoria
        /// </summary>
        [Range(0, 999999999999)]
        public long? NotaGarantiaDL { get; set; }

        /// <summary>
        /// Observação
        /// </summary>
        public string Observacao { get; set; }

        /// <summary>
        /// Dados Abrir Info Emissao Nf Rec Modal
        /// </summary>
        public CriaContatoResponseModel DadosAbrirInfoEmissaoNfRecModal { get; set; }

        /// <summary>
        /// Cálculo de Pesos dos Itens
        /// </summary>
        public CalculaPesoItensResponseModel CalcPesosItens { get; set; }
    }
}
