/*
 * Extends OfiPecaSolicitadaModel with an int IdTransferencia, which is 0 unless set.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiPecaSolicitadaAlocarModel : OfiPecaSolicitadaModel
    {
        public int IdTransferencia { get; set; }
    }
}
