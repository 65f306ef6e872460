namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe de Requisição para Atualização de Dados Fat_Movimento_Capa
    /// </summary>
    public class AtualizaTotaisFatMovimentoCapaRequest
    {
        /// <summary>
        /// Código da Empresa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Código da Revenda
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// Tipo da Transação não pode conter NFCE ou NFCEEntrada
        /// </summary>
        public string TipoTransacao { get; set; }

        /// <summary>
        /// Número da NF
        /// </summary>
        public long NumeroNotaFiscal { get; set; }

        /// <summary>
        /// Código da Série da Nota Fiscal
        /// </summary>
        public string SerieNotaFiscal { get; set; }

        /// <summary>
        /// Código do Contador
        /// </summary>
        public int Contador { get; set; }

        /// <summary>
        /// Total da Nota
        /// </summary>
        public decimal TotalNota { get; set; }

        /// <summary>
        /// Total Mercadoria
        /// </summary>
        public decimal TotalMercadoria { get; set; }

        /// <summary>
        /// Total do Desconto
        /// </summary>
        public decimal TotalDesconto { get; set; }

    }

}
