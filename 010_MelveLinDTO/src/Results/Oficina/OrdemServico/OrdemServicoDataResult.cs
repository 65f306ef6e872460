/*
 * Service order header row: keys, the order situation, four service-type fields and
 * ServicoPmsScania held as ints, an observation, a production order and SituacaoXentry.
 */
namespace MelveLin.DTO.Results.Oficina.OrdemServico
{
    public class OrdemServicoDataResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int Contato { get; set; }
        public int SituacaoOs { get; set; }
        /// <summary>
        /// A char code, unlike the int SituacaoOs.
        /// </summary>
        public char SituacaoLancamento { get; set; }
        public int ServicoExterno { get; set; }
        public int ServicoInterno { get; set; }
        public int ServicoRevisao { get; set; }
        public int ServicoGarantia { get; set; }
        public string Observacao { get; set; }
        public int ServicoPmsScania { get; set; }
        public string OrdemProducao { get; set; }
        public string SituacaoXentry { get; set; }
    }
}
