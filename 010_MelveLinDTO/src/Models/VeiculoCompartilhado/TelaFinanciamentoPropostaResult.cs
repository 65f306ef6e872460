/*
 * Tells the caller whether to open the screen that requests the Nro Pac.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class TelaFinanciamentoPropostaResult
    {
        public bool AbrirTelaRequisitarNroPac { get; set; }
    }
}
