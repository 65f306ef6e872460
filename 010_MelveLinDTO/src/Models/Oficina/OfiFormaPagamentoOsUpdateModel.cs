/*
 * Holds both the new values of a payment-form record and the identity the record had before. The
 * seven identifying fields appear twice: the Original* properties carry the old values, and the
 * inherited properties carry the new ones, so the two sets may differ.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFormaPagamentoOsUpdateModel : OfiFormaPagamentoOsModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalNroOs { get; set; }
        public String OriginalTipoServicoOs { get; set; }
        public Char OriginalOrigem { get; set; }
        public int OriginalCondicao { get; set; }
        public int OriginalNroDias { get; set; }
        /// <summary>
        /// This is the only constructor, so the implicit parameterless one doesn't exist and every
        /// instance needs both arguments. A null argument throws NullReferenceException at its
        /// first read.
        /// </summary>
        public OfiFormaPagamentoOsUpdateModel(OfiFormaPagamentoOsModel registroBase, OfiFormaPagamentoOsBaseModel registroOriginal)
        {
            // Each identifying field comes from registroOriginal into its Original* property and
            // from registroBase into the inherited one. For example, moving NroOs from 100 to 200
            // gives OriginalNroOs 100 and NroOs 200.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalNroOs = registroOriginal.NroOs;
            NroOs = registroBase.NroOs;
            OriginalTipoServicoOs = registroOriginal.TipoServicoOs;
            TipoServicoOs = registroBase.TipoServicoOs;
            OriginalOrigem = registroOriginal.Origem;
            Origem = registroBase.Origem;
            OriginalCondicao = registroOriginal.Condicao;
            Condicao = registroBase.Condicao;
            OriginalNroDias = registroOriginal.NroDias;
            NroDias = registroBase.NroDias;
            // From here on the constructor reads only registroBase, since registroOriginal is the
            // base type and holds none of these fields.
            Valor = registroBase.Valor;
            Percentual = registroBase.Percentual;
            Titulo = registroBase.Titulo;
            Duplicata = registroBase.Duplicata;
            ClienteTitulo = registroBase.ClienteTitulo;
            RevendaTitulo = registroBase.RevendaTitulo;
            NroPac = registroBase.NroPac;
            OrcamentoAprovado = registroBase.OrcamentoAprovado;
            ValTaxaAdicional = registroBase.ValTaxaAdicional;
            ValIssRetido = registroBase.ValIssRetido;
            ValBasePiscofinsSt = registroBase.ValBasePiscofinsSt;
            ValPisSt = registroBase.ValPisSt;
            ValCofinsSt = registroBase.ValCofinsSt;
            ValBaseCsll = registroBase.ValBaseCsll;
            ValCsll = registroBase.ValCsll;
            ValPecas = registroBase.ValPecas;
            ValServicos = registroBase.ValServicos;
            SolicitacoesOs = registroBase.SolicitacoesOs;
        }
    }
}
