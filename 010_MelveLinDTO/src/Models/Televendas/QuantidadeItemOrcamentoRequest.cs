/*
 * Describes a quantity change for a quote item: every identifying field of the delete request,
 * plus the new quantity and an optional transfer flag.
 */
namespace MelveLin.DTO.Models.Televendas
{
    public class QuantidadeItemOrcamentoRequest : ExcluirItemOrcamentoRequest
    {
        public int Quantidade { get; set; }
        public bool? NovaTransferencia { get; set; }
    }
}
