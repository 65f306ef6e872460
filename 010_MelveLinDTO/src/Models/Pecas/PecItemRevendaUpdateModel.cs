/*
 * Builds the record for an item update from two inputs. The new values come from a full
 * PecItemRevendaModel, and the key of the row being replaced comes from a PecItemRevendaBaseModel.
 * Keeping both allows the key itself to change: the Original* values locate the existing row, and
 * the inherited fields carry its replacement.
 */
namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// The only constructor takes both records, which removes the implicit parameterless one. Every
    /// instance therefore has to be built from such a pair.
    /// </summary>
    public class PecItemRevendaUpdateModel : PecItemRevendaModel
    {
        /// <summary>
        /// These three hold the key as it was before the change, taken from registroOriginal. They
        /// can differ from Empresa, Revenda and ItemEstoque. For example, moving an item from
        /// Revenda 1 to Revenda 2 gives OriginalRevenda 1 and Revenda 2.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalItemEstoque { get; set; }
            
        /// <summary>
        /// If either argument is null, the constructor throws NullReferenceException on its first
        /// line, because registroOriginal is read first.
        /// </summary>
        public PecItemRevendaUpdateModel(PecItemRevendaModel registroBase, PecItemRevendaBaseModel registroOriginal)
        {
            // Each key part is set in pairs, old value from registroOriginal and new value from
            // registroBase. Nothing else is read from registroOriginal.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalItemEstoque = registroOriginal.ItemEstoque;
            ItemEstoque = registroBase.ItemEstoque;
            // From here on, values are copied one by one from registroBase. Any property of
            // PecItemRevendaModel not named below keeps its default value. So a property added to
            // that model must also be copied here, or it will not be updated.
            ClassAbc = registroBase.ClassAbc;
            ClassXyz = registroBase.ClassXyz;
            // The primary location is copied here. The alternate location follows further down, in
            // the LocacaoZonaA to LocacaoNumeroA block.
            LocacaoZona = registroBase.LocacaoZona;
            LocacaoRua = registroBase.LocacaoRua;
            LocacaoEstante = registroBase.LocacaoEstante;
            LocacaoPrateleira = registroBase.LocacaoPrateleira;
            LocacaoNumero = registroBase.LocacaoNumero;
            DtaSaida = registroBase.DtaSaida;
            DtaUltEntrada = registroBase.DtaUltEntrada;
            QtdUltEntrada = registroBase.QtdUltEntrada;
            CusUltEntrada = registroBase.CusUltEntrada;
            DtaUltCompra = registroBase.DtaUltCompra;
            QtdUltCompra = registroBase.QtdUltCompra;
            CusUltCompra = registroBase.CusUltCompra;
            // Demand figures, then the quantity breakdown through QtdFabricacao, are copied as
            // they stand. No totals are recomputed here.
            DemandaMes = registroBase.DemandaMes;
            DemandaMedia = registroBase.DemandaMedia;
            DemandaAjustada = registroBase.DemandaAjustada;
            DemandaBalcao = registroBase.DemandaBalcao;
            DemandaOficina = registroBase.DemandaOficina;
            DemandaTelemark = registroBase.DemandaTelemark;
            OcorrenciaVendas = registroBase.OcorrenciaVendas;
            ValEstoque = registroBase.ValEstoque;
            QtdContabil = registroBase.QtdContabil;
            QtdPedida = registroBase.QtdPedida;
            QtdResOficina = registroBase.QtdResOficina;
            QtdNegociacao = registroBase.QtdNegociacao;
            QtdAlocada = registroBase.QtdAlocada;
            QtdOrcada = registroBase.QtdOrcada;
            QtdLitigio = registroBase.QtdLitigio;
            QtdTransito = registroBase.QtdTransito;
            QtdTerceiros = registroBase.QtdTerceiros;
            QtdFulfillment = registroBase.QtdFulfillment;
            QtdFulfillmentNeg = registroBase.QtdFulfillmentNeg;
            QtdConferencia = registroBase.QtdConferencia;
            QtdComprometida = registroBase.QtdComprometida;
            QtdFabricacao = registroBase.QtdFabricacao;
            ValEstMoeda1 = registroBase.ValEstMoeda1;
            ValEstMoeda2 = registroBase.ValEstMoeda2;
            ValEstMoeda3 = registroBase.ValEstMoeda3;
            SituacaoItem = registroBase.SituacaoItem;
            DtaUltAlteracao = registroBase.DtaUltAlteracao;
            BaseIcmsRetido = registroBase.BaseIcmsRetido;
            TipoBloqueio = registroBase.TipoBloqueio;
            DtaPrimEntrada = registroBase.DtaPrimEntrada;
            TipoPrimEntrada = registroBase.TipoPrimEntrada;
            TipoFabricacao = registroBase.TipoFabricacao;
            OrdemTransacao = registroBase.OrdemTransacao;
            // Reorder parameters are copied unchanged, including nulls where registroBase has
            // them.
            TaxaEsgotamento = registroBase.TaxaEsgotamento;
            QtdReserva = registroBase.QtdReserva;
            PontoReposicao = registroBase.PontoReposicao;
            EstoqueMedio = registroBase.EstoqueMedio;
            EstoqueMaximo = registroBase.EstoqueMaximo;
            DtaPrimSaida = registroBase.DtaPrimSaida;
            LocacaoZonaA = registroBase.LocacaoZonaA;
            LocacaoRuaA = registroBase.LocacaoRuaA;
            LocacaoEstanteA = registroBase.LocacaoEstanteA;
            LocacaoPrateleiraA = registroBase.LocacaoPrateleiraA;
            LocacaoNumeroA = registroBase.LocacaoNumeroA;
            ValEstoqueSemIcmsret = registroBase.ValEstoqueSemIcmsret;
            PctMargemLucro = registroBase.PctMargemLucro;
            DtaEnvioVolvo = registroBase.DtaEnvioVolvo;
            ValIcmsRetido = registroBase.ValIcmsRetido;
            CodItemTransferencia = registroBase.CodItemTransferencia;
            CodigoFci = registroBase.CodigoFci;
            PrcImportacaoCi = registroBase.PrcImportacaoCi;
            QtdPertenceTerceiros = registroBase.QtdPertenceTerceiros;
            QtdBoutique = registroBase.QtdBoutique;
            QtdNegociacaoBoutique = registroBase.QtdNegociacaoBoutique;
            QtdEntregaFutura = registroBase.QtdEntregaFutura;
            QtdVendaFutura = registroBase.QtdVendaFutura;
            QtdOrdem = registroBase.QtdOrdem;
            // The integration, e-commerce and level fields at the end are copied like the rest, so
            // null values in registroBase overwrite with null.
            EnviadoDatalake = registroBase.EnviadoDatalake;
            DtaEnviadoDatalake = registroBase.DtaEnviadoDatalake;
            QtdeReposAtualAutopartVw = registroBase.QtdeReposAtualAutopartVw;
            ValEstoqueTerceiros = registroBase.ValEstoqueTerceiros;
            IntegraEcommerce = registroBase.IntegraEcommerce;
            EstoqueIdealMadFixoToy = registroBase.EstoqueIdealMadFixoToy;
            AgrupoItem = registroBase.AgrupoItem;
            DtaEstoqueAlterado = registroBase.DtaEstoqueAlterado;
            CodigoItemAlvodor = registroBase.CodigoItemAlvodor;
            ValFreteEcommerce = registroBase.ValFreteEcommerce;
            NivelMaximo = registroBase.NivelMaximo;
            NivelMinimo = registroBase.NivelMinimo;
            DsmEnvioLocacao = registroBase.DsmEnvioLocacao;
            QtdMovInterna = registroBase.QtdMovInterna;
            DsmEnvioCorrecao = registroBase.DsmEnvioCorrecao;
        }
    }
}
