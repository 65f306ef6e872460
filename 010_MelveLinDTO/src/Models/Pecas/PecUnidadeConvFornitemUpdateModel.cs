/*
 * Carries a row's old key next to its new values, so both travel in one object.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecUnidadeConvFornitemUpdateModel : PecUnidadeConvFornitemModel
    {
        public int OriginalEmpresa { get; set; }

        public int OriginalCliente { get; set; }

        public int OriginalItemEstoque { get; set; }

        /// <summary>
        /// Only the three Original* fields come from registroOriginal; all others come from
        /// registroBase. For example, original Empresa 1 and new Empresa 2 give OriginalEmpresa 1
        /// and Empresa 2. A null argument throws NullReferenceException.
        /// </summary>
        public PecUnidadeConvFornitemUpdateModel(PecUnidadeConvFornitemModel registroBase, PecUnidadeConvFornitemBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalCliente = registroOriginal.Cliente;
            Cliente = registroBase.Cliente;
            OriginalItemEstoque = registroOriginal.ItemEstoque;
            ItemEstoque = registroBase.ItemEstoque;
            UnidadeMedidaConversao = registroBase.UnidadeMedidaConversao;
        }
    }
}
