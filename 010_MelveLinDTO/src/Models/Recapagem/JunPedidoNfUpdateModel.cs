namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Modelo de comunicação para cadastro de Pedido de Recapagem Nota Fiscal
    /// </summary>
    public class JunPedidoNfUpdateModel : JunPedidoNfModel
    {
        /// <summary>
        /// Parametro original de Empresa para Alteração
        /// </summary>
        public int OriginalEmpresa { get; set; }

        /// <summary>
        /// Parametro original de Revenda para Alteração
        /// </summary>
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Parametro original de Sequência para Alteração
        /// </summary>
        public int OriginalSequencia { get; set; }

        /// <summary>
        /// Construtor da Classe (inicializa com os valores recebidos como parâmetros)
        /// </summary>
        /// <param name="registroBase">Registro Básico</param>
        /// <param name="registroOriginal">Registro originao</param>
        public JunPedidoNfUpdateModel(JunPedidoNfModel registroBase, JunPedidoNfBaseModel registroOriginal)
        {
            // Only Empresa, Revenda and Sequencia are kept as originals, since those are all
            // JunPedidoNfBaseModel holds; Pedido is not part of the key used to find the row.
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalSequencia = registroOriginal.Sequencia;
            this.Sequencia = registroBase.Sequencia;
            // Pedido and the other data are taken from registroBase as they are; the references of
            // SerieNotaFiscal and TipoTransacao are shared with it, not new strings.
            this.Pedido = registroBase.Pedido;
            this.NumeroNotaFiscal = registroBase.NumeroNotaFiscal;
            this.SerieNotaFiscal = registroBase.SerieNotaFiscal;
            this.TipoTransacao = registroBase.TipoTransacao;
            this.Contador = registroBase.Contador;
            this.TipoNota = registroBase.TipoNota;
            this.Observacao = registroBase.Observacao;
        }
    }
}
