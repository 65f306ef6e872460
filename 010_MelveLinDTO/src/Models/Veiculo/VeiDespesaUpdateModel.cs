/*
 * Expense update carrier that holds both the new values and the original Empresa and Despesa,
 * built by its constructor from the two halves of VeiDespesaEstruturaUpdateModel.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiDespesaUpdateModel : VeiDespesaModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalDespesa { get; set; }

        /// <summary>
        /// Copies fields one by one. A null argument throws NullReferenceException, and any field
        /// added to VeiDespesaModel stays at its default here until it is copied.
        /// </summary>
        public VeiDespesaUpdateModel(VeiDespesaModel registroBase, VeiDespesaBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            
            this.OriginalDespesa = registroOriginal.Despesa;
            this.Despesa = registroBase.Despesa;

            this.DesDespesa = registroBase.DesDespesa;
            this.Sinal = registroBase.Sinal;
            this.InativoConsultas = registroBase.InativoConsultas;
        }
    }
}
