/*
 * Tracks one XEntry process. It holds the job type and operation as single characters, company,
 * dealer, work order, contact and internal id, and the situation with its last update time. It
 * also holds the order id, an extra field, a message and the estimate number.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaProcessoXentryModel
    {
        public char TipoJob { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public char Operacao { get; set; }
        public int NroOs { get; set; }
        public long Contato { get; set; }
        /// <summary>
        /// IdInterno and Contato are long, wider than the int keys beside them.
        /// </summary>
        public long IdInterno { get; set; }
        public char Situacao { get; set; }
        public DateTime DataUltAtualizacao { get; set; }
        public string Orderid { get; set; }
        public string Adicional1 { get; set; }
        public string Mensagem { get; set; }
        public int NroOrcamento { get; set; }
    }
}
