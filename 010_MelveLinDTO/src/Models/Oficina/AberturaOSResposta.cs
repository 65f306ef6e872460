/*
 * Returns the outcome of opening a service order: a message, the order numbers of each kind,
 * matching the number fields of AberturaOSModel, and whether the vehicle checklist screen follows
 * together with the long contact code it needs.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AberturaOSResposta
    {
        public string MensagemCliente { get; set; }
        public string NroOS { get; set; }
        public string NroOSExt { get; set; }
        public bool TelaCheckListVeiculo { get; set; }
        public long CheckListVeiculoCodContato { get; set; }
        public string NroOSGar { get; set; }
        public string NroOSInt { get; set; }
        public string NroOSRev { get; set; }
        public List<string> NrosOSGar { get; set; }
    }
}
