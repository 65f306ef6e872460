/*
 * Flattens an Oficina EspelhoItemModel and the identifying FiaEspelhoItemBaseModel into one update
 * record. The six key values of the original go into Original* properties. Every inherited
 * property, key fields included, is taken from registroBase.
 */
namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    using MelveLin.DTO.Models.Oficina;
    /// <summary>
    /// Adds six Original* properties, one for each identifying field of FiaEspelhoItemBaseModel,
    /// with matching types.
    /// </summary>
    public class FiaEspelhoItemUpdateModel : FiaEspelhoItemModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalCodEspelho { get; set; }
        public int OriginalItemEstoque { get; set; }
        public int OriginalCodSg { get; set; }
        public char OriginalIdItemSg { get; set; }

        /// <summary>
        /// The new values come from EspelhoItemModel in the Oficina namespace, not from
        /// FiaEspelhoItemModel, so every property name read below must exist there. Both arguments
        /// must be non-null, or NullReferenceException is thrown. No DataAnnotations run here, so
        /// values over a MaxLength or outside a Range are assigned unchanged until a validator
        /// checks the object.
        /// </summary>
        public FiaEspelhoItemUpdateModel(EspelhoItemModel registroBase, FiaEspelhoItemBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalCodEspelho = registroOriginal.CodEspelho;
            this.CodEspelho = registroBase.CodEspelho;
            this.OriginalItemEstoque = registroOriginal.ItemEstoque;
            this.ItemEstoque = registroBase.ItemEstoque;
            this.OriginalCodSg = registroOriginal.CodSg;
            this.CodSg = registroBase.CodSg;
            this.OriginalIdItemSg = registroOriginal.IdItemSg;
            this.IdItemSg = registroBase.IdItemSg;
            // The 27 detail properties are set from here on. Together with the six key lines
            // above, every property of FiaEspelhoItemModel and its base gets a value.
            this.TipoPeca = registroBase.TipoPeca;
            this.IdEspelho = registroBase.IdEspelho;
            this.CodPeca = registroBase.CodPeca;
            this.CodMarca = registroBase.CodMarca;
            this.ChassiSimpRemessa = registroBase.ChassiSimpRemessa;
            this.VlrUnitario = registroBase.VlrUnitario;
            this.VlrBaseIcms = registroBase.VlrBaseIcms;
            this.VlrImpostoIcms = registroBase.VlrImpostoIcms;
            this.QtdItem = registroBase.QtdItem;
            this.CodClassificacao = registroBase.CodClassificacao;
            this.IdPecaSimpRemessa = registroBase.IdPecaSimpRemessa;
            this.Status = registroBase.Status;
            this.EspelhoZerado = registroBase.EspelhoZerado;
            this.ContatoE = registroBase.ContatoE;
            this.NumeroNotaFiscalE = registroBase.NumeroNotaFiscalE;
            this.DtaEmissaoE = registroBase.DtaEmissaoE;
            this.ContatoS = registroBase.ContatoS;
            this.NumeroNotaFiscalS = registroBase.NumeroNotaFiscalS;
            this.DtaEmissaoS = registroBase.DtaEmissaoS;
            this.AliqIcms = registroBase.AliqIcms;
            this.Revp = registroBase.Revp;
            this.Canal = registroBase.Canal;
            this.Autoriz = registroBase.Autoriz;
            this.DtaAutoriz = registroBase.DtaAutoriz;
            this.Km = registroBase.Km;
            this.DtaVenda = registroBase.DtaVenda;
            this.Inconveniente = registroBase.Inconveniente;
        }
    }
}
