namespace MelveLin.DTO.Models.Veiculos
{
    /// <summary>
    /// Update payload whose key may change: the Original* keys locate the stored row, the other
    /// fields carry the new values.
    /// </summary>
    public class VeiTaxaRetornoUpdateModel : VeiTaxaRetornoModel
    {
        public int OriginalCodigo { get; set; }
        public int OriginalEmpresa { get; set; }
        public string OriginalTabelaRetorno { get; set; }

        public VeiTaxaRetornoUpdateModel(VeiTaxaRetornoModel registroBase, VeiTaxaRetornoBaseModel registroOriginal)
        {
            this.OriginalCodigo = registroOriginal.Codigo;
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.OriginalTabelaRetorno = registroOriginal.TabelaRetorno;

            this.Empresa = registroBase.Empresa;
            this.Codigo = registroBase.Codigo;
            this.TabelaRetorno = registroBase.TabelaRetorno;
            this.InativoConsultas = registroBase.InativoConsultas;
            this.TaxaRetorno = registroBase.TaxaRetorno;
        }
    }
}
