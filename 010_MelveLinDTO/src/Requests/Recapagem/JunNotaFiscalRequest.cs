namespace MelveLin.DTO.Requests.Recapagem
{
    /// <summary>
    /// Modelo da nota fiscal
    /// </summary>
    public class JunNotaFiscalRequest
    {
        /// <summary>
        /// Codigo do cliente da nota fiscal
        /// </summary>
        public int Cliente { get; set; }

        /// <summary>
        /// Situação da nota fiscal "AG" Aguardando, "BX" Baixada, "CA" Cancelada, 
        /// </summary>
        public string Situacao { get; set; }

        /// <summary>
        /// Descrição do contato DMS MELVELIN
        /// </summary>
        public string DesContato { get; set; }

        /// <summary>
        /// Modalidade da nota fiscal "E" entrada "S" saída
        /// </summary>
        public char ModalidadeNf { get; set; }

        /// <summary>
        /// Status da nota fiscal "D" denegada, "P" pendente, "E" emitida, "A" autorizada
        /// </summary>
        public char StatusNf { get; set; }

        /// <summary>
        /// Valor total da nota fiscal
        /// </summary>
        public decimal ValorTotal { get; set; }


        /// <summary>
        /// Tipo de transacao da nota fiscal
        /// </summary>
        public string TipoTransacao { get; set; }

        /// <summary>
        /// Serie da nota fiscal
        /// </summary>
        public string SerieNf { get; set; }

        /// <summary>
        /// Via de transporte da nota fiscal
        /// </summary>
        public int ViaTransporte { get; set; }

        /// <summary>
        /// Modelo da nota fiscal
        /// </summary>
        public string CodModeloNf { get; set; }

        /// <summary>
        /// Observação da nota fiscal
        /// </summary>
        public string Observacao { get; set; }
    }
}
