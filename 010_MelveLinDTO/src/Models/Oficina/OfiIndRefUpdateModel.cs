/*
 * Holds the new values of a record together with the three identifying fields it had before, kept
 * in OriginalEmpresa, OriginalRevenda and OriginalTipoTransacao. Keeping both lets the identifying
 * fields themselves change while the old values stay available.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiIndRefUpdateModel : OfiIndRefModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public string OriginalTipoTransacao { get; set; }

        /// <summary>
        /// This is the only constructor, so the implicit parameterless one doesn't exist and both
        /// arguments are always needed. A null argument throws NullReferenceException at its first
        /// read.
        /// </summary>
        public OfiIndRefUpdateModel(OfiIndRefModel registroBase, OfiIndRefBaseModel registroOriginal)
        {
            // Each identifying field is read from registroOriginal into Original* and from
            // registroBase into the inherited property. For example, moving Revenda from 1 to 2
            // gives OriginalRevenda 1 and Revenda 2.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalTipoTransacao = registroOriginal.TipoTransacao;
            TipoTransacao = registroBase.TipoTransacao;
            // TipoIndustrializacao through CodigoTributacaoNfEnt are read only from registroBase,
            // since registroOriginal is the base type and holds none of them.
            TipoIndustrializacao = registroBase.TipoIndustrializacao;
            CategoriaOs = registroBase.CategoriaOs;
            CondicaoPagtoOs = registroBase.CondicaoPagtoOs;
            TipoProduto = registroBase.TipoProduto;
            TipoVeiculo = registroBase.TipoVeiculo;
            ContaCreLctoMp = registroBase.ContaCreLctoMp;
            ContaDebLctoMp = registroBase.ContaDebLctoMp;
            HistoricoPadraoLctoMp = registroBase.HistoricoPadraoLctoMp;
            ContaCreFecMp = registroBase.ContaCreFecMp;
            ContaDebFecMp = registroBase.ContaDebFecMp;
            HistoricoPadraoFecMp = registroBase.HistoricoPadraoFecMp;
            ContaCreLctoMo = registroBase.ContaCreLctoMo;
            ContaDebLctoMo = registroBase.ContaDebLctoMo;
            HistoricoPadraoLctoMo = registroBase.HistoricoPadraoLctoMo;
            ContaCreFecMo = registroBase.ContaCreFecMo;
            ContaDebFecMo = registroBase.ContaDebFecMo;
            HistoricoPadraoFecMo = registroBase.HistoricoPadraoFecMo;
            ServicoLctoMo = registroBase.ServicoLctoMo;
            ContaCreLctoTer = registroBase.ContaCreLctoTer;
            ContaDebLctoTer = registroBase.ContaDebLctoTer;
            HistoricoPadraoLctoTer = registroBase.HistoricoPadraoLctoTer;
            ContaCreFecTer = registroBase.ContaCreFecTer;
            ContaDebFecTer = registroBase.ContaDebFecTer;
            HistoricoPadraoFecTer = registroBase.HistoricoPadraoFecTer;
            ContaCreEnc = registroBase.ContaCreEnc;
            ContaDebEnc = registroBase.ContaDebEnc;
            HistoricoPadraoEnc = registroBase.HistoricoPadraoEnc;
            TipoTransacaoNfEnt = registroBase.TipoTransacaoNfEnt;
            CondicaoNfEnt = registroBase.CondicaoNfEnt;
            ViaTransporteNfEnt = registroBase.ViaTransporteNfEnt;
            ModeloNfEnt = registroBase.ModeloNfEnt;
            SerieNfEnt = registroBase.SerieNfEnt;
            CodigoTributacaoNfEnt = registroBase.CodigoTributacaoNfEnt;
        }
    }
}
