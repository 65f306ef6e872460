/*
 * Service line of a kit, adding the service model, labour code, short description, time units,
 * unit value and service number to the shared kit key.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ManutencaoAtendimentoKitServico : ManutencaoAtendimentoKitPadrao
    {
        public string ModeloServico { get; set; }
        public string MaoDeObra { get; set; }
        public string DesResumida { get; set; }
        public decimal UnidadeTempo { get; set; }
        public decimal ValUnitario { get; set; }
        public int Servico { get; set; }
    }
}
