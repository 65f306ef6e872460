/*
 * Declares the construction half of a partial class built on BaseModulo, which holds a fixed set
 * of readonly helper modules that cover areas such as workshop, billing, parts, general and CRM.
 * Every field is created when an instance is built. Four of the modules get this.DbContext and so
 * share the context passed to this class. Two get an explicit null, and the rest use parameterless
 * constructors. Code in the other parts of the partial class reads these fields but cannot replace
 * them outside a constructor.
 */
using MelveLin.DTO;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Financeiro.Compartilhado.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Http;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Faturamento.Modulos;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Financeiro.Modulos;
using MelveLin.Veiculo.Modulo;
using MelveLin.Infra;
using MelveLin.CRM.Modulo;
using Microsoft.Extensions.Caching.Distributed;
using CurlThin.Enums;
using MelveLin.Gerencial.Modulos;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class FechamentoOSModulo : BaseModulo
    {

        #region Construtor
        /// <summary>
        /// Each field is fully qualified with its namespace because both the Modulo and Modulos
        /// namespaces of several areas are imported above, so a type's namespace must be read from
        /// the declaration rather than assumed.
        /// </summary>
        private readonly MelveLin.Geral.Modulos.GerRevendaModulo gerRevendaModulo;
        private readonly MelveLin.Geral.Modulos.GerOperacaoModulo gerOperacaoModulo;
        private readonly MelveLin.Pecas.Modulos.PecParametrosDMSModulo pecParametroDMSModulo;
        private readonly MelveLin.Pecas.Modulos.PecKitModulo pecKitModulo;
        private readonly MelveLin.Oficina.Modulo.OfiParametroModulo ofiParametroModulo;
        private readonly MelveLin.Oficina.Modulo.OfiServicoModulo ofiServicoModulo;
        private readonly MelveLin.Oficina.Modulo.OfiOrdemServicoModulo ofiOrdemServicoModulo;
        private readonly MelveLin.CRM.Modulo.CacContatoModulo cacContatoModulo;
        private readonly MelveLin.Oficina.Modulo.OfiAtendimentoModulo ofiAtendimentoModulo;
        private readonly MelveLin.Oficina.Modulo.OfiSolicitacaoModulo ofiSolicitacaoModulo;
        /// <summary>
        /// This field and the next are different types from different namespaces, Oficina.Modulo
        /// and Oficina.Modulos, and they are easy to mix up when editing.
        /// </summary>
        private readonly MelveLin.Oficina.Modulo.OfiFormaPagamentoOsModulo ofiFormaPagamentoOsModulo;
        private readonly MelveLin.Oficina.Modulos.OfiFormaPagamentoModulo ofiFormaPagamentoModulo;
        private readonly MelveLin.Geral.FuncoesGerais funcoesGerais;
        private readonly MelveLin.Faturamento.Modulo.FatCondicaoDiasModulo fatCondicaoDiasModulo;
        private readonly MelveLin.Faturamento.Modulo.FatOperacaoCondicaoModulo fatOperacaoCondicaoModulo;
        private readonly MelveLin.Faturamento.Modulos.FatFrenteCaixaModulo fatFrenteCaixaModulo;
        /// <summary>
        /// Unlike its neighbours, this field name has no Modulo suffix even though its type does.
        /// </summary>
        private readonly MelveLin.Geral.Modulos.GerEnderecoEmissaoNfModulo gerEnderecoEmissaoNf;
        private readonly MelveLin.Faturamento.Modulo.FatClienteEnderecoModulo fatClienteEnderecoModulo;
        private readonly MelveLin.Geral.Modulos.GerTipoviaModulo gerTipoviaModulo;
        private readonly MelveLin.Faturamento.Modulo.FatTipoTransacaoModulo fatTipoTransacaoModulo;
        private readonly MelveLin.Faturamento.Modulo.FatOperacaoModulo fatOperacaoModulo;
        private readonly MelveLin.Oficina.Modulo.OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo;
        private readonly MelveLin.Oficina.Modulo.OfiPecaOSModulo ofiPecaOSModulo;
        /// <summary>
        /// Its type is FuncoesGeraisOficinaModulo, which differs from funcoesGeraisOficina further
        /// down, typed FuncoesGeraisOficinaApplicationModulo; check which one a call needs.
        /// </summary>
        private readonly MelveLin.Oficina.Modulo.FuncoesGeraisOficinaModulo moduloFuncoesGeraisOficina;
        private readonly MelveLin.Faturamento.Modulo.FatVendedorModulo fatVendedorModulo;
        private readonly MelveLin.Faturamento.Modulo.FatMovimentoDescLivreModulo fatMovimentoDescLivreModulo;
        private readonly MelveLin.Faturamento.Modulo.FatMovimentoCapaModulo fatMovimentoCapaModulo;
        private readonly MelveLin.Faturamento.Modulo.FatClienteModulo fatClienteModulo;
        private readonly MelveLin.Pecas.Modulos.SelPecaPaiSelectionModulo selPecaPaiSelectionModulo;
        private readonly MelveLin.Faturamento.Modulo.FatDadoAdicionalModulo fatDadoAdicionalModulo;
        /// <summary>
        /// This one and funcoesGeraisOficina are declared with unqualified type names, so they
        /// resolve through the using directives and the enclosing namespace.
        /// </summary>
        private readonly OrdemServicoModulo ordemServicoModulo;
        private readonly MelveLin.Pecas.Modulos.PecItemPromocaoModulo pecItemPromocaoModulo;
        private readonly FuncoesGeraisOficinaApplicationModulo funcoesGeraisOficina;
        private readonly MelveLin.Oficina.Modulo.OfiServicoOSModulo ofiServicoOSModulo;
        private readonly MelveLin.Geral.Modulos.GerAprovacaoModulo gerAprovacaoModulo;

        /// <summary>
        /// Delegates to the context overload with null, so whatever BaseModulo does with a null
        /// context applies here too, and the four context-sharing modules receive whatever
        /// DbContext then returns.
        /// </summary>
        public FechamentoOSModulo() : this(null)
        {

        }

        /// <summary>
        /// The base constructor runs before this body, so this.DbContext is already set by
        /// BaseModulo when the modules below read it.
        /// </summary>
        public FechamentoOSModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Each module is created on its own, and no constructor call here takes another field
            // as an argument, so the order of these lines carries no dependency between them.
            gerRevendaModulo = new MelveLin.Geral.Modulos.GerRevendaModulo();
            gerOperacaoModulo = new MelveLin.Geral.Modulos.GerOperacaoModulo();
            pecParametroDMSModulo = new MelveLin.Pecas.Modulos.PecParametrosDMSModulo();
            pecKitModulo = new MelveLin.Pecas.Modulos.PecKitModulo();
            ofiParametroModulo = new MelveLin.Oficina.Modulo.OfiParametroModulo();
            ofiServicoModulo = new MelveLin.Oficina.Modulo.OfiServicoModulo();
            // Receives this class's context, so its work goes through the same context as this
            // instance, unlike most modules here, which are built without one.
            ofiOrdemServicoModulo = new OfiOrdemServicoModulo(this.DbContext);
            ofiAtendimentoModulo = new MelveLin.Oficina.Modulo.OfiAtendimentoModulo();
            ofiSolicitacaoModulo = new MelveLin.Oficina.Modulo.OfiSolicitacaoModulo();
            ofiFormaPagamentoOsModulo = new MelveLin.Oficina.Modulo.OfiFormaPagamentoOsModulo();
            ofiFormaPagamentoModulo = new MelveLin.Oficina.Modulos.OfiFormaPagamentoModulo();
            funcoesGerais = new MelveLin.Geral.FuncoesGerais();
            // Gets an explicit null rather than this.DbContext, so it does not share the context
            // given to this class.
            gerEnderecoEmissaoNf = new MelveLin.Geral.Modulos.GerEnderecoEmissaoNfModulo(null);
            fatMovimentoDescLivreModulo = new MelveLin.Faturamento.Modulo.FatMovimentoDescLivreModulo();
            fatClienteEnderecoModulo = new MelveLin.Faturamento.Modulo.FatClienteEnderecoModulo();
            fatFrenteCaixaModulo = new MelveLin.Faturamento.Modulos.FatFrenteCaixaModulo();
            fatCondicaoDiasModulo = new MelveLin.Faturamento.Modulo.FatCondicaoDiasModulo();
            fatOperacaoCondicaoModulo = new MelveLin.Faturamento.Modulo.FatOperacaoCondicaoModulo();
            gerTipoviaModulo = new MelveLin.Geral.Modulos.GerTipoviaModulo();
            fatTipoTransacaoModulo = new MelveLin.Faturamento.Modulo.FatTipoTransacaoModulo();
            // This line and the next hand on the shared context, making them two of the four
            // modules built with it.
            ofiPecaSolicitadaModulo = new MelveLin.Oficina.Modulo.OfiPecaSolicitadaModulo(this.DbContext);
            ofiPecaOSModulo = new MelveLin.Oficina.Modulo.OfiPecaOSModulo(this.DbContext);
            moduloFuncoesGeraisOficina = new MelveLin.Oficina.Modulo.FuncoesGeraisOficinaModulo();
            fatVendedorModulo = new MelveLin.Faturamento.Modulo.FatVendedorModulo();
            fatClienteModulo = new MelveLin.Faturamento.Modulo.FatClienteModulo();
            fatMovimentoCapaModulo = new MelveLin.Faturamento.Modulo.FatMovimentoCapaModulo();
            selPecaPaiSelectionModulo = new MelveLin.Pecas.Modulos.SelPecaPaiSelectionModulo();
            fatDadoAdicionalModulo = new MelveLin.Faturamento.Modulo.FatDadoAdicionalModulo();
            ordemServicoModulo = new OrdemServicoModulo();
            pecItemPromocaoModulo = new MelveLin.Pecas.Modulos.PecItemPromocaoModulo();
            cacContatoModulo = new MelveLin.CRM.Modulo.CacContatoModulo();
            fatOperacaoModulo = new MelveLin.Faturamento.Modulo.FatOperacaoModulo();
            // Like gerEnderecoEmissaoNf, it is built with an explicit null, not with this class's
            // context.
            funcoesGeraisOficina = new FuncoesGeraisOficinaApplicationModulo(null);
            // The fourth and last module built with this.DbContext.
            ofiServicoOSModulo = new MelveLin.Oficina.Modulo.OfiServicoOSModulo(this.DbContext);
            // This is the last of the 35 assignments, one for each field declared above. A new
            // field must also be assigned in the context overload, because the parameterless
            // constructor only chains to it.
            gerAprovacaoModulo = new MelveLin.Geral.Modulos.GerAprovacaoModulo();
        }
        #endregion
    }
}
