/*
 * Holds the old and new key values for a VeiTaxaRevenda row, plus a wrapper whose two properties
 * match this constructor's two parameters in type.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaRevendaUpdateModel : VeiTaxaRevendaModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalCodigo { get; set; }
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// All three fields get Original copies, so the whole old key is kept next to the new one.
        /// A null argument throws NullReferenceException.
        /// </summary>
        public VeiTaxaRevendaUpdateModel(VeiTaxaRevendaModel registroBase, VeiTaxaRevendaBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalCodigo = registroOriginal.Codigo;
            Codigo = registroBase.Codigo;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
        }
    }

    public class VeiTaxaRevendaEstruturaUpdateModel
    {
        public VeiTaxaRevendaModel NovosDadosRegistro { get; set; }
        public VeiTaxaRevendaBaseModel IdentificadorRegistro { get; set; }
    }
}
