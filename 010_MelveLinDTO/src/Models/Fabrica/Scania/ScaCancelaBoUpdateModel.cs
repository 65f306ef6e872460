/*
 * Flattens the new values and the original Empresa, Revenda and Pedido into one object, so an
 * update can match the row on the old key while writing the new one.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCancelaBoUpdateModel : ScaCancelaBoModel
    {
        public int OriginalEmpresa { get; set; }

        public int OriginalRevenda { get; set; }

        public int OriginalPedido { get; set; }

        /// <summary>
        /// Key fields are copied from both arguments, and every other field comes only from
        /// registroBase; a null argument throws NullReferenceException.
        /// </summary>
        public ScaCancelaBoUpdateModel(ScaCancelaBoModel registroBase, ScaCancelaBoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalPedido = registroOriginal.Pedido;
            Pedido = registroBase.Pedido;
            ItemEstoquePub = registroBase.ItemEstoquePub;
            DataBo = registroBase.DataBo;
            QtdBo = registroBase.QtdBo;
            DtaCancelBo = registroBase.DtaCancelBo;
            AnoPedido = registroBase.AnoPedido;
            TipoCancelamento = registroBase.TipoCancelamento;
            QtdCancelamento = registroBase.QtdCancelamento;
        }
    }
}
