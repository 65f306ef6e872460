/*
 * Turns a new-values record and a key record into one flat object, copying the key into the
 * Original* fields and every other value field one by one.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    /// <summary>
    /// Update payload whose key may change: the Original* keys locate the stored row, the other
    /// fields carry the new values.
    /// </summary>
    public class VeiTaxaCapaUpdateModel : VeiTaxaCapaModel
    {
        public int OriginalCodigo { get; set; }
        public int OriginalEmpresa { get; set; }

        /// <summary>
        /// No parameterless constructor exists, so both records are needed; a null argument throws
        /// NullReferenceException on its first read.
        /// </summary>
        public VeiTaxaCapaUpdateModel(VeiTaxaCapaModel registroBase, VeiTaxaCapaBaseModel registroOriginal)
        {
            // registroOriginal is typed as the base model, so these reads hit the base class's
            // Codigo and Empresa, not the hiding ones in VeiTaxaCapaModel.
            this.OriginalCodigo = registroOriginal.Codigo;
            this.OriginalEmpresa = registroOriginal.Empresa;

            // These assignments set VeiTaxaCapaModel's hiding properties; for example key Codigo 3
            // and new Codigo 4 give OriginalCodigo 3 and Codigo 4.
            this.Empresa = registroBase.Empresa;
            this.Codigo = registroBase.Codigo;
            this.AnoVeiculoFim = registroBase.AnoVeiculoFim;
            this.AnoVeiculoIni = registroBase.AnoVeiculoIni;
            this.Carencia = registroBase.Carencia;
            this.CodTabelaFin = registroBase.CodTabelaFin;
            this.Financeira = registroBase.Financeira;
            this.NovoUsado = registroBase.NovoUsado;
            this.PercEntrada = registroBase.PercEntrada;
            this.RegraComissao = registroBase.RegraComissao;
            this.Tac = registroBase.Tac;
            this.Tipo = registroBase.Tipo;
            this.TipoPessoa = registroBase.TipoPessoa;
            this.TipoVenda = registroBase.TipoVenda;
            this.ValComissao = registroBase.ValComissao;
        }
    }
}
