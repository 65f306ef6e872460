/*
 * The constructor copies registroOriginal's key into the Original members and registroBase's key
 * into the inherited ones; a null argument throws NullReferenceException, and the Original members
 * have no Column mapping.
 */
namespace MelveLin.DTO.Models.VeiculoAtendimento
{
    public class VeiComponenteAvalUpdateModel : VeiComponenteAvalModel
    {
        public int OriginalEmpresa { get; set; }
        public string? OriginalComponenteAval { get; set; }
        public VeiComponenteAvalUpdateModel(VeiComponenteAvalModel registroBase, VeiComponenteAvalBaseModel registroOriginal) : base()
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalComponenteAval = registroOriginal.ComponenteAval;
            ComponenteAval = registroBase.ComponenteAval;
        }
    }
}
