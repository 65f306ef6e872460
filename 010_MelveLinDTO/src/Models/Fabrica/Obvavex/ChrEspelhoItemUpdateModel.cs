/*
 * Builds an update record from two sources: the new values come from an EspelhoItemModel and the
 * old key from a ChrEspelhoItemBaseModel. The six key fields are held twice. The Original*
 * properties keep the old key and the inherited properties take the new one, so the row can be
 * found by its old key while its key columns are rewritten.
 */
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public class ChrEspelhoItemUpdateModel : ChrEspelhoItemModel
    {
        public int OriginalEmpresa { get; set; }

        public int OriginalRevenda { get; set; }

        public int OriginalCodEspelho { get; set; }

        public int OriginalItemEstoque { get; set; }

        public int OriginalCodSg { get; set; }

        public char OriginalIdItemSg { get; set; }

        /// <summary>
        /// This is the only constructor, so no instance can exist without both records. A null
        /// argument throws NullReferenceException at the first dereference,
        /// registroOriginal.Empresa.
        /// </summary>
        public ChrEspelhoItemUpdateModel(EspelhoItemModel registroBase, ChrEspelhoItemBaseModel registroOriginal)
        {
            // Each pair sets the old value and then the new one. For example, with
            // registroOriginal.CodEspelho 100 and registroBase.CodEspelho 200, OriginalCodEspelho
            // becomes 100 and CodEspelho becomes 200.
            OriginalEmpresa     = registroOriginal.Empresa;
            Empresa             = registroBase.Empresa;

            OriginalRevenda     = registroOriginal.Revenda;
            Revenda             = registroBase.Revenda;

            OriginalCodEspelho  = registroOriginal.CodEspelho;
            CodEspelho          = registroBase.CodEspelho;

            OriginalItemEstoque = registroOriginal.ItemEstoque;
            ItemEstoque         = registroBase.ItemEstoque;

            OriginalCodSg       = registroOriginal.CodSg;
            CodSg               = registroBase.CodSg;

            OriginalIdItemSg    = registroOriginal.IdItemSg;
            IdItemSg            = registroBase.IdItemSg;

            // All non-key columns come from registroBase alone; registroOriginal supplies nothing
            // beyond the key.
            TipoPeca             = registroBase.TipoPeca;
            IdEspelho            = registroBase.IdEspelho;
            CodPeca              = registroBase.CodPeca;
            CodMarca             = registroBase.CodMarca;
            ChassiSimpRemessa    = registroBase.ChassiSimpRemessa;
            VlrUnitario          = registroBase.VlrUnitario;
            VlrBaseIcms          = registroBase.VlrBaseIcms;
            VlrImpostoIcms       = registroBase.VlrImpostoIcms;
            QtdItem              = registroBase.QtdItem;
            CodClassificacao     = registroBase.CodClassificacao;
            IdPecaSimpRemessa    = registroBase.IdPecaSimpRemessa;
            Status               = registroBase.Status;
            EspelhoZerado        = registroBase.EspelhoZerado;
            ContatoE             = registroBase.ContatoE;
            NumeroNotaFiscalE    = registroBase.NumeroNotaFiscalE;
            DtaEmissaoE          = registroBase.DtaEmissaoE;
            ContatoS             = registroBase.ContatoS;
            NumeroNotaFiscalS    = registroBase.NumeroNotaFiscalS;
            DtaEmissaoS          = registroBase.DtaEmissaoS;
            AliqIcms             = registroBase.AliqIcms;
            Revp                 = registroBase.Revp;
            Canal                = registroBase.Canal;
            Autoriz              = registroBase.Autoriz;
            DtaAutoriz           = registroBase.DtaAutoriz;
            Km                   = registroBase.Km;
            DtaVenda             = registroBase.DtaVenda;
            Inconveniente        = registroBase.Inconveniente;
        }
    }
}
