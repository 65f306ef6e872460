namespace MelveLin.DTO.Models.Parcerias
{
    /// <summary>
    /// Classe que representa a requisição para a API do Back Order Report(BOR).
    /// </summary>
    public class BackOrderReportRequest
    {
        /// <summary>
        /// Header and DataArea are not initialised, so a caller must set both before sending.
        /// </summary>
        public BORHeader Header { get; set; }
        public BORDataArea DataArea { get; set; }
    }

    /// <summary>
    /// Área de dados da requisição do BOR.
    /// </summary>
    public class BORDataArea
    {
        /// <summary>
        /// Código da concessionária.
        /// </summary>
        public string DealerCode { get; set; }

        /// <summary>
        /// Código da distribuidora da concessionária.
        /// </summary>
        public string DistributorCode { get; set; }

        /// <summary>
        /// número da página que vai ser exibida
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// Quantidade de itens que são trazidos por página
        /// </summary>
        public int PageSize { get; set; }
    }

    /// <summary>
    /// Cabeçalho da requisição do BOR.
    /// </summary>
    public class BORHeader
    {
        /// <summary>
        /// Sender and Target start as null.
        /// </summary>
        public BORSender Sender { get; set; }
        public BORTarget Target { get; set; }
    }

    /// <summary>
    /// Dados do remetente da requisição da api BOR.
    /// </summary>
    public class BORSender
    {
        /// <summary>
        /// Código unico da mensagem
        /// </summary>
        public string MessageID { get; set; }

        /// <summary>
        /// Nome do serviço ao qual se está consultando. Exemplo:(BackOrderReport, ServiceRequest)
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Identificacao do remetente
        /// </summary>
        public string SenderID { get; set; }
    }

    /// <summary>
    /// Dados do destino da requisição da api BOR.
    /// </summary>
    public class BORTarget
    {
        /// <summary>
        /// ID do serviço que está sendo utilizado
        /// </summary>
        public string TargetID { get; set; }
    }
}
