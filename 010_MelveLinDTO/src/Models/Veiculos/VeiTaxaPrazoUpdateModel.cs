/*
 * Builds one update payload from two records: the stored row's key from registroOriginal goes into
 * the Original* properties, and the edited values from registroBase go into the inherited
 * properties.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    /// <summary>
    /// Update payload whose key may change: the Original* keys locate the stored row, the other
    /// fields carry the new values.
    /// </summary>
    public class VeiTaxaPrazoUpdateModel : VeiTaxaPrazoModel
    {
        public int OriginalCodigo { get; set; }
        public int OriginalEmpresa { get; set; }
        public int OriginalPrazo { get; set; }
        public string OriginalTabelaRetorno { get; set; }

        /// <summary>
        /// Both arguments are dereferenced directly, so a null one throws NullReferenceException.
        /// </summary>
        public VeiTaxaPrazoUpdateModel(VeiTaxaPrazoModel registroBase, VeiTaxaPrazoBaseModel registroOriginal)
        {
            this.OriginalCodigo = registroOriginal.Codigo;
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.OriginalPrazo = registroOriginal.Prazo;
            this.OriginalTabelaRetorno = registroOriginal.TabelaRetorno;

            // Codigo, Empresa, TabelaRetorno and Prazo appear both as Original* keys and as new
            // values. FatorPrestacoes, Padrao and TaxaPrestacoes come only from registroBase.
            this.Empresa = registroBase.Empresa;
            this.Codigo = registroBase.Codigo;
            this.TabelaRetorno = registroBase.TabelaRetorno;
            this.Prazo = registroBase.Prazo;
            this.FatorPrestacoes = registroBase.FatorPrestacoes;
            this.Padrao = registroBase.Padrao;
            this.TaxaPrestacoes = registroBase.TaxaPrestacoes;
        }
    }
}
