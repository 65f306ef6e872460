/*
 * Flat row for one service entry of a work order: contact, entry status, solicitation and entry
 * numbers, service, quantity, and the service's type, model, engineering, addition and labour
 * codes with a short description.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ServicoOsCdtModel
    {
        public int NroOs { get; set; }
        public long Contato { get; set; }
        public char SituacaoLancamento { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public long Servico { get; set; }
        public decimal Quantidade { get; set; }
        public string TipoServico { get; set; }
        public string ModeloServico { get; set; }
        public string DetalhamentoEngenharia { get; set; }
        public string AdicionalServico { get; set; }
        public string MaoDeObra { get; set; }
        public string DesResumida { get; set; }
    }
}
