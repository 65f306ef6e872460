using MelveLin.DTO.Models.Financeiro;

namespace MelveLin.DTO.Models.veiculos
{
    /// <summary>
    /// Update payload whose key may change: the Original* keys locate the stored row, the other
    /// fields carry the new values.
    /// </summary>
    public class FinCoafDetalhamentoUpdateModel : FinCoafDetalhamentoModel
    {
        public long OriginalContato { get; set; }
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }

        public FinCoafDetalhamentoUpdateModel(FinCoafDetalhamentoModel registroBase, FinCoafDetalhamentoBaseModel registroOriginal)
        {
            this.OriginalContato = registroOriginal.Contato;
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;

            this.Empresa = registroBase.Empresa;
            this.Revenda = registroBase.Revenda;
            this.Contato = registroBase.Contato;
            this.DesDetalhamento = registroBase.DesDetalhamento;
        }
    }
}
