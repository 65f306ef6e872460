namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Nota de um veículo (FAT_MOVIMENTO_CAPA/FAT_MOVIMENTO_VEICULO) com o tipo da transação
    /// (FAT_TIPO_TRANSACAO) e o cliente (FAT_CLIENTE)
    /// </summary>
    public class FatMovimentoCapaVeiculoTipoTransacaoCliente
    {
        public long? Contato { get; set; }
        public string TipoTransacao { get; set; }
        /// <summary>
        /// FAT_TIPO_TRANSACAO.TIPO: 'E' entrada, 'S' saída
        /// </summary>
        public char? Tipo { get; set; }
        public char? SubTipoTransacao { get; set; }
        public int Cliente { get; set; }
        public string FisJur { get; set; }
    }
}
