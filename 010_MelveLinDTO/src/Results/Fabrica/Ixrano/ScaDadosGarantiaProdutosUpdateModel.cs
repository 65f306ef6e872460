using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Results.Fabrica.Ixrano
{
    /// <summary>
    /// Update payload: the new values from registroBase, and the key the row is stored under
    /// (the Original* fields) from registroOriginal, so the key itself may change.
    /// </summary>
    public class ScaDadosGarantiaProdutosUpdateModel : ScaDadosGarantiaProdutosModel
    {
        public long OriginalIdGarantiaProduto { get; set; }

        public ScaDadosGarantiaProdutosUpdateModel(ScaDadosGarantiaProdutosBaseModel registroOriginal, ScaDadosGarantiaProdutosModel registroBase)
        {
            OriginalIdGarantiaProduto = registroOriginal.IdGarantiaProduto;
            IdGarantiaProduto = registroBase.IdGarantiaProduto;
            IdGarantia = registroBase.IdGarantia;
            Sequencia = registroBase.Sequencia;
            Empresa = registroBase.Empresa;
            Item = registroBase.Item;
            QtdOs = registroBase.QtdOs;
            QtdRr = registroBase.QtdRr;
            NroSolicitacao = registroBase.NroSolicitacao;
            VlrUnitario = registroBase.VlrUnitario;
            Tipo = registroBase.Tipo;
        }
    }
}
