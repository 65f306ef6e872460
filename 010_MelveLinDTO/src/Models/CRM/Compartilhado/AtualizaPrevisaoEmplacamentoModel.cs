/*
 * Carries the key Empresa, Revenda, Contato and Ficha with an Operacao and its date.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AtualizaPrevisaoEmplacamentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public long Ficha { get; set; }
        public int Operacao { get; set; }
        /// <summary>
        /// Non-nullable; the sample in ExemplosFluxoAtendimento sets it to the same local time one
        /// day ahead.
        /// </summary>
        public DateTime DataOperacao { get; set; }
        public int FormaContato { get; set; }
        public int CodigoUsuario { get; set; }
    }
}
