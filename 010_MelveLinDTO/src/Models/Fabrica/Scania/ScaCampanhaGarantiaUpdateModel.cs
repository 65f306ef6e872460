/*
 * Combines new values with the three original key fields, so an update can find the row by its old
 * key even when the key changes.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCampanhaGarantiaUpdateModel : ScaCampanhaGarantiaModel
    {
        public int OriginalEmpresa { get; set; }

        public int OriginalCodCampanha { get; set; }

        public int OriginalCodProduto { get; set; }

        public ScaCampanhaGarantiaUpdateModel(ScaCampanhaGarantiaModel registroBase, ScaCampanhaGarantiaBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            // Revenda has no Original copy because it is not part of the base key.
            Revenda = registroBase.Revenda;
            OriginalCodCampanha = registroOriginal.CodCampanha;
            CodCampanha = registroBase.CodCampanha;
            OriginalCodProduto = registroOriginal.CodProduto;
            CodProduto = registroBase.CodProduto;
        }
    }
}
