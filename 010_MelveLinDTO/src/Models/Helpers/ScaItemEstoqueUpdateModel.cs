using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Helpers
{
    /// <summary>
    /// Update payload: the new values from registroBase, and the key the row is stored under
    /// (the Original* fields) from registroOriginal, so the key itself may change.
    /// </summary>
    public class ScaItemEstoqueUpdateModel : ScaItemEstoqueModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalItemEstoque { get; set; }

        public ScaItemEstoqueUpdateModel(ScaItemEstoqueModel registroBase, ScaItemEstoqueBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalItemEstoque = registroOriginal.ItemEstoque;
            Empresa = registroBase.Empresa;
            ItemEstoque = registroBase.ItemEstoque;
            AliqCofins = registroBase.AliqCofins;
            AliqPis = registroBase.AliqPis;
            CodMargemContr = registroBase.CodMargemContr;
            DataFimValidade = registroBase.DataFimValidade;
            DataIniValidade = registroBase.DataIniValidade;
            DesMargemContr = registroBase.DesMargemContr;
            IndPrecoCliente = registroBase.IndPrecoCliente;
            MargemContr = registroBase.MargemContr;
            Monofasico = registroBase.Monofasico;
            PercDescPreco = registroBase.PercDescPreco;
            PrecoPublicoBalcao = registroBase.PrecoPublicoBalcao;
            TipoMargemContr = registroBase.TipoMargemContr;
        }
    }
}
