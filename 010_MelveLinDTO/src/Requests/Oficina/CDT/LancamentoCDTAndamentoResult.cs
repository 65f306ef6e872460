/*
 * One CDT entry in progress: branch, order and entry numbers, plate, service and model codes and
 * descriptions, mechanic, situation and a decimal quantity. Unlike the pending row it has a
 * Mecanico and a non-nullable DtaInicio, which reads as DateTime.MinValue if unset.
 */
namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class LancamentoCDTAndamentoResult
    {
        public string AdicionalServico { get; set; }
        public string DesModeloServico { get; set; }
        public string DesResumida { get; set; }
        public string DetalhamentoEngenharia { get; set; }
        public DateTime DtaInicio { get; set; }
        public int Empresa { get; set; }
        public string Maodeobra { get; set; }
        public string Mecanico { get; set; }
        public string ModeloServico { get; set; }
        public int NroLancamento { get; set; }
        public int NroOs { get; set; }
        public string Placa { get; set; }
        public decimal Quantidade { get; set; }
        public int Revenda { get; set; }
        public string Servico { get; set; }
        public string Situacao { get; set; }
        public string TipoServico { get; set; }
    }
}
