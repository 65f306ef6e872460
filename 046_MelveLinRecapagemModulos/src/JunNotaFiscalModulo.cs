/*
 * Records an invoice for the recapagem module in several steps that share the company, branch and
 * user fixed at construction. GravaNFCapa opens a CRM contact, a workshop attendance and new
 * billing and general operation numbers, then writes the invoice header whose number is the new
 * contact code. GravaNFItem and GravaNFDescLivre attach rows to such a header, each first
 * resolving a taxation code and a fiscal operation code (CFO) and throwing when either lookup
 * returns -1. GravaNFOfiFormaPagamento records one payment condition and ExcluirNfDescricaoLivre
 * deletes a free-description invoice. Each method takes an optional DbTransaction and hands it to
 * most of its calls, so a caller can group several steps in one transaction.
 */
using MelveLin;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.CRM.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using System;
using System.Data.Common;
using MelveLin.DTO.Requests.Recapagem;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Recapagem.Modulos
{
    /// <summary>
    /// Holds one set of helper modules for the lifetime of the instance; most share the DbContext
    /// from BaseModulo, while FuncoesGerais, FatClienteModulo, FatRefCodigoFiscalModulo and
    /// UsuariosModulo are created without it.
    /// </summary>
    public class JunNotaFiscalModulo : BaseModulo
    {
        /// <summary>
        /// Company, branch and user keys written into every record this class creates, so one
        /// instance only ever writes for one company, branch and user.
        /// </summary>
        private readonly int Empresa;
        private readonly int Revenda;
        private readonly int Usuario;
        private readonly CacContatoModulo cacContatoModulo;
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo;
        private readonly FatOperacaoModulo fatOperacaoModulo;
        private readonly GerOperacaoModulo gerOperacaoModulo;
        private readonly FatMovimentoCapaModulo fatMovimentoCapaModulo;
        private readonly OfiParametroModulo ofiParametroModulo;
        private readonly FatVendedorModulo fatVendedorModulo;
        private readonly FuncoesGerais funcoesGerais;
        private readonly FatMovimentoItemModulo fatMovimentoItemModulo;
        private readonly FatClienteModulo fatClienteModulo;
        private readonly FatRefCodigoFiscalModulo fatRefCodigoFiscalModulo;
        private readonly FormasPagamentoModulo formasPagamentoModulo;
        private readonly FatOperacaoCondicaoModulo fatOperacaoCondicaoModulo;
        private readonly FatMovimentoDescLivreModulo fatMovimentoDescLivreModulo;
        private readonly JunPedidoNfModulo junPedidoNfModulo;
        private readonly UsuariosModulo usuariosModulo;

        /// <summary>
        /// Passes null as the database context and leaves the choice of context to BaseModulo.
        /// </summary>
        public JunNotaFiscalModulo(int empresa, int revenda, int usuario) : this(empresa, revenda, usuario, null)
        {

        }

        /// <summary>
        /// The base constructor runs before this body, so DbContext is already set when the helper
        /// modules that take it are built.
        /// </summary>
        public JunNotaFiscalModulo(int empresa, int revenda, int usuario, IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            Empresa = empresa;
            Revenda = revenda;
            Usuario = usuario;
            cacContatoModulo = new CacContatoModulo(DbContext);
            ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            fatOperacaoModulo = new FatOperacaoModulo(DbContext);
            gerOperacaoModulo = new GerOperacaoModulo(DbContext);
            fatMovimentoCapaModulo = new FatMovimentoCapaModulo(DbContext);
            ofiParametroModulo = new OfiParametroModulo(DbContext);
            fatVendedorModulo = new FatVendedorModulo(DbContext);
            funcoesGerais = new FuncoesGerais();
            fatMovimentoItemModulo = new FatMovimentoItemModulo(DbContext);
            fatClienteModulo = new FatClienteModulo();
            fatRefCodigoFiscalModulo = new FatRefCodigoFiscalModulo();
            formasPagamentoModulo = new FormasPagamentoModulo(DbContext);
            fatOperacaoCondicaoModulo = new FatOperacaoCondicaoModulo(DbContext);
            fatMovimentoDescLivreModulo = new FatMovimentoDescLivreModulo(DbContext);
            junPedidoNfModulo = new JunPedidoNfModulo(DbContext);
            usuariosModulo = new UsuariosModulo();
        }

        /// <summary>
        /// Returns the header model it wrote, so the caller can reuse its numbers: NumeroNotaFiscal
        /// and Contato for items and payments, and Fatoperacao for the payment condition.
        /// </summary>
        public FatMovimentoCapaDadosModel GravaNFCapa(JunNotaFiscalRequest junNotaFiscalRequest, DbTransaction transaction = null)
        {
            // Workshop defaults for new contacts supply the contact form, type, subtype and
            // traffic origin used in the contact created below.
            var parametrosOficina = ofiParametroModulo.ObterPadroesNovoContatoOficina(
                Empresa, Revenda, transaction);

            // Form, type and subtype must all have values; OrigemTrafego is passed on as it stands
            // without being checked here.
            if (!(parametrosOficina.FormaContato.HasValue
                && parametrosOficina.TipoContato.HasValue
                && parametrosOficina.SubTipoContato.HasValue))
            {
                throw new BeltaroParametrosRequestInvalidos("Preencha os campos (Forma de Contato, Origem de Trafego, Tipo de Trafego e Subtipo de Trafego) na manutenção de parâmetros de Oficina.");
            }

            // Department and seller come from the current user's record; the seller may be null
            // and is stored that way on the attendance.
            int departamento = fatVendedorModulo.ObterDepartamento(Empresa, Revenda, Usuario, transaction);
            int? vendedor = fatVendedorModulo.ObterVendedor(Empresa, Revenda, Usuario, transaction);
            // The same 'O' is used as the contact situation string and as the attendance origin
            // character.
            char situacaoAtendimento = 'O';

            // The new contact code becomes the key that links the attendance, the invoice header
            // and its number, since NumeroNotaFiscal and Contato are both set to it.
            int codigoContato = cacContatoModulo.NovoContato(junNotaFiscalRequest.Situacao, junNotaFiscalRequest.DesContato, "P", situacaoAtendimento.ToString(), departamento, parametrosOficina.TipoContato.GetValueOrDefault(), parametrosOficina.SubTipoContato.GetValueOrDefault(), Usuario, Usuario, junNotaFiscalRequest.Cliente, parametrosOficina.FormaContato.GetValueOrDefault(), parametrosOficina.OrigemTrafego, Empresa, Revenda, 0, "0", "", "", 0, 0, false, false, null, null, transaction);

            // The price policy is read with a direct SQL query on OFI_PARAMETRO for this company
            // and branch.
            int politicaPreco = DbContext.ObterScalar<int>("select POLITICA_PADRAO from OFI_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda", new { Empresa = Empresa, Revenda = Revenda }, transaction);
            // Attendance for the new contact, billed to the request's client, with situation 9 and
            // the department, seller and price policy found above.
            OfiAtendimento ofiAtendimento = new OfiAtendimento()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = codigoContato,
                Origem = situacaoAtendimento.ToString()[0],
                Situacao = 9,
                Usuario = Usuario,
                BrirazoSolicitacao = 0,
                ClienteFaturamento = junNotaFiscalRequest.Cliente,
                Vendedor = vendedor,
                PoliticaPreco = politicaPreco,
                Departamento = departamento
            };
            ofiAtendimentoModulo.InserirOfiAtendimento(ofiAtendimento, transaction);

            // The next FAT_OPERACAO number comes from BuscaProximoNumero, which is called without
            // the transaction; only the insert that follows receives it.
            FatOperacaoModel fatOperacao = new FatOperacaoModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Operacao = funcoesGerais.BuscaProximoNumero(Empresa, Revenda, "FAT_OPERACAO", "OPERACAO", 1, ""),
                DtaOperacao = DateTime.Now
            };
            fatOperacaoModulo.CriaRegistroFatOperacao(fatOperacao, transaction);

            // A second, separate number is taken from GER_OPERACAO; the contact description is
            // passed through Truncate(30) before it is stored.
            GerOperacaoModel gerOperacao = new()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Operacao = funcoesGerais.BuscaProximoNumero(Empresa, Revenda, "GER_OPERACAO", "OPERACAO", 1, ""),
                DtaOperacao = DateTime.Now,
                DesOperacao = junNotaFiscalRequest.DesContato.Truncate(30),
                Usuario = Usuario
            };
            gerOperacaoModulo.CriaRegistroGerOperacao(gerOperacao, transaction);

            // Contador starts at 0; the three totals all take ValorTotal, so a request of 1500.00
            // gives 1500.00 as average cost, invoice total and goods total, while freight,
            // insurance, charges and discount are set to zero. The observation goes through
            // Truncate(50) and the cash register is looked up for the current user.
            FatMovimentoCapaDadosModel fatMovimentoCapa = new()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                TipoTransacao = junNotaFiscalRequest.TipoTransacao,
                NumeroNotaFiscal = codigoContato,
                SerieNotaFiscal = junNotaFiscalRequest.SerieNf,
                Contador = 0,
                DtaEntradaSaida = DateTime.Now.Date,
                DtaDocumento = DateTime.Now.Date,
                Modalidade = junNotaFiscalRequest.ModalidadeNf,
                Status = junNotaFiscalRequest.StatusNf,
                TotCustoMedio = junNotaFiscalRequest.ValorTotal,
                TotNotaFiscal = junNotaFiscalRequest.ValorTotal,
                TotMercadoria = junNotaFiscalRequest.ValorTotal,
                ViaTransporte = junNotaFiscalRequest.ViaTransporte,
                Fatoperacao = fatOperacao.Operacao,
                Cliente = junNotaFiscalRequest.Cliente,
                Departamento = departamento,
                Operacao = gerOperacao.Operacao,
                Usuario = Usuario,
                Contato = codigoContato,
                Cancelar = 'C',
                IntegracaoLivroFiscal = 'N',
                IntegraSpedPisCofins = 'N',
                ValFrete = 0,
                ValSeguro = 0,
                ValEncargosFinanceiros = 0,
                Valdesconto = 0,
                CodModeloNfUsofiscal = junNotaFiscalRequest.CodModeloNf,
                Observacao = junNotaFiscalRequest.Observacao.Truncate(50),
                Caixa = usuariosModulo.BuscaCaixaUsuarioRevenda(Empresa, Revenda, Usuario),
                NfIntegracaoEl = 'N',
                NfPendenteContabilEl = 'N',
                NfPendenteFinanceiroEl = 'N',
            };


            // The header is written last, after the contact, attendance and both operations it
            // refers to already exist.
            fatMovimentoCapaModulo.CriaRegistroFatMovimentoCapa(fatMovimentoCapa, transaction);
            return fatMovimentoCapa;
        }

        /// <summary>
        /// Writes one invoice item; the request's Contato is used as the invoice number, matching
        /// the header written by GravaNFCapa.
        /// </summary>
        public FatMovimentoItemModel GravaNFItem(JunNotaFiscalItemRequest junNotaFiscalItemRequest, DbTransaction transaction = null)
        {
            int codigoTributacao = junNotaFiscalItemRequest.CodigoTributacao;
            // The requested taxation code is mapped for this transaction type and client; -1 from
            // the lookup means no match and stops the method before anything is written.
            int CodigoTributacaoCalculado = FuncoesGerais.RetornaCodTributacao(Empresa, Revenda, junNotaFiscalItemRequest.TipoTransacao, codigoTributacao, junNotaFiscalItemRequest.Cliente);

            if (CodigoTributacaoCalculado == -1)
            {
                // The message shows the requested code, not the mapped one.
                throw new BeltaroParametrosRequestInvalidos($"Código de tributação não encontrado. Tp Transação {junNotaFiscalItemRequest.TipoTransacao} - Cod. Trib. {codigoTributacao} - Cliente {junNotaFiscalItemRequest.Cliente}");
            }

            // The CFO depends on the client's state from AchaUFCliente, the transaction type and
            // the mapped taxation code; the remaining arguments are fixed values.
            int codigoFiscalOperacao = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(Empresa, Revenda,
                GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(junNotaFiscalItemRequest.Cliente), junNotaFiscalItemRequest.TipoTransacao, junNotaFiscalItemRequest.Cliente, CodigoTributacaoCalculado, "P", "", null, 1, null, null, 0);

            if (codigoFiscalOperacao == -1)
            {
                // Here the message shows the mapped taxation code that was used for the CFO
                // lookup.
                throw new BeltaroParametrosRequestInvalidos($"CFO não encontrado. Tp Transação {junNotaFiscalItemRequest.TipoTransacao} - Cod. Trib. {CodigoTributacaoCalculado} - Cliente {junNotaFiscalItemRequest.Cliente}");
            }

            // Client data supplies the category that is cast to int for the tax benefit lookup.
            var DadosIcms = fatClienteModulo.GetFatCliente(junNotaFiscalItemRequest.Cliente);

            var UfEmpresa = GerRevendaModulo.GetUF(Empresa, Revenda);

            // The benefit code is looked up by the company's state, client category and mapped
            // taxation code; an empty or null result is stored as null.
            string codBeneficoFiscal = fatRefCodigoFiscalModulo.RetornaCodigoBeneficoFiscal(Empresa, Revenda, junNotaFiscalItemRequest.TipoTransacao, UfEmpresa, (int)DadosIcms.Categoria, CodigoTributacaoCalculado);


            // Contador 0 and Ordem 1 are fixed, so each call writes the item in position 1; the
            // item value fills real total, invoice total and average cost alike.
            FatMovimentoItemModel fatMovimentoItem = new FatMovimentoItemModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                TipoTransacao = junNotaFiscalItemRequest.TipoTransacao,
                NumeroNotaFiscal = junNotaFiscalItemRequest.Contato,
                SerieNotaFiscal = junNotaFiscalItemRequest.SerieNf,
                Contador = 0,
                Ordem = 1,
                ItemEstoque = junNotaFiscalItemRequest.ItemEstoque,
                Quantidade = junNotaFiscalItemRequest.Quantidade,
                ValTotalRealItem = junNotaFiscalItemRequest.ValorItem,
                ValTotalNotaItem = junNotaFiscalItemRequest.ValorItem,
                ValCustoMedio = junNotaFiscalItemRequest.ValorItem,
                OrdemTransacao = 0,
                CodfiscalOperacao = codigoFiscalOperacao,
                CodtributacaoItem = CodigoTributacaoCalculado,
                Calculado = junNotaFiscalItemRequest.Calculado,
                CodBenefFiscal = !string.IsNullOrEmpty(codBeneficoFiscal) ? codBeneficoFiscal : null,
            };
            fatMovimentoItemModulo.CriaRegistroFatMovimentoItem(fatMovimentoItem, transaction);
            return fatMovimentoItem;
        }

        /// <summary>
        /// Records a single payment condition covering the whole value (100 percent, zero days) in
        /// two places: the workshop payment forms for the contact and the condition list of the
        /// billing operation. Returns true whenever neither write throws.
        /// </summary>
        public bool GravaNFOfiFormaPagamento(long contato, int condicaoPagamento, decimal valor, int fatOperacao, DbTransaction transaction = null)
        {
            var formaPagamentoRequest = new OfiFormaPagamentoAuxiliarPost()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = contato,
                Condicao = condicaoPagamento,
                Contador = 0,
                NumeroDeDias = 0,
                Valor = valor,
                Percentual = 100,
                Origem = 'N'
            };

            formasPagamentoModulo.GravaRegistroEspecialFormaPagamento(formaPagamentoRequest, transaction);

            // Operacao should be the Fatoperacao of the header so the condition attaches to the
            // billing operation created for it; Caixa is set to 0 here.
            var fatOperacaoCondicao = new FatOperacaoCondicaoModel
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Operacao = fatOperacao,
                Condicao = condicaoPagamento,
                Contador = 0,
                ValOperacaoCondicao = valor,
                Caixa = 0
            };

            fatOperacaoCondicaoModulo.CriaRegistroFatOperacaoCondicao(fatOperacaoCondicao, transaction: transaction);
            return true;
        }

        /// <summary>
        /// Writes one free-description line, using the same taxation and CFO lookups as
        /// GravaNFItem, but it takes the invoice number, series and Ordem from the request and does
        /// no tax benefit lookup.
        /// </summary>
        public FatMovimentoDescLivreModel GravaNFDescLivre(JunNotaFiscalDescLivreRequest junNotaFiscalDescLivreRequest, DbTransaction transaction = null)
        {
            int codigoTributacao = junNotaFiscalDescLivreRequest.CodigoTributacao;
            // -1 from the taxation lookup stops the method before any row is written.
            int CodigoTributacaoCalculado = FuncoesGerais.RetornaCodTributacao(Empresa, Revenda, junNotaFiscalDescLivreRequest.TipoTransacao, codigoTributacao, junNotaFiscalDescLivreRequest.Cliente);

            if (CodigoTributacaoCalculado == -1)
            {
                throw new BeltaroParametrosRequestInvalidos($"Código de tributação não encontrado. Tp Transação {junNotaFiscalDescLivreRequest.TipoTransacao} - Cod. Trib. {codigoTributacao} - Cliente {junNotaFiscalDescLivreRequest.Cliente}");
            }

            // Same CFO lookup as for items, keyed by the client's state and the mapped taxation
            // code.
            int codigoFiscalOperacao = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(Empresa, Revenda,
                GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(junNotaFiscalDescLivreRequest.Cliente), junNotaFiscalDescLivreRequest.TipoTransacao, junNotaFiscalDescLivreRequest.Cliente, CodigoTributacaoCalculado, "P", "", null, 1, null, null, 0);

            if (codigoFiscalOperacao == -1)
            {
                throw new BeltaroParametrosRequestInvalidos($"CFO não encontrado. Tp Transação {junNotaFiscalDescLivreRequest.TipoTransacao} - Cod. Trib. {CodigoTributacaoCalculado} - Cliente {junNotaFiscalDescLivreRequest.Cliente}");
            }

            // Only the discount comes from the request; frequency-free values such as freight,
            // insurance, charges, discount percent and IPI are zero, and Tipo is fixed at 'I'.
            FatMovimentoDescLivreModel fatMovimentoDescLivre = new FatMovimentoDescLivreModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                TipoTransacao = junNotaFiscalDescLivreRequest.TipoTransacao,
                NumeroNotaFiscal = junNotaFiscalDescLivreRequest.NumeroNotaFiscal,
                SerieNotaFiscal = junNotaFiscalDescLivreRequest.SerieNotaFiscal,
                Contador = 0,
                Ordem = junNotaFiscalDescLivreRequest.Ordem,
                CodigoItem = junNotaFiscalDescLivreRequest.CodigoItem,
                Descricao = junNotaFiscalDescLivreRequest.Descricao,
                Quantidade = junNotaFiscalDescLivreRequest.Quantidade,
                ValTotalNotaItem = junNotaFiscalDescLivreRequest.Valor,
                CodfiscalOperacao = codigoFiscalOperacao,
                CodigoTributacao = CodigoTributacaoCalculado,
                ValFrete = 0,
                ValSeguro = 0,
                ValEncargosFinanceiros = 0,
                ValDesconto = junNotaFiscalDescLivreRequest.Desconto,
                PerDesconto = 0,
                Tipo = 'I',
                IncideIrrf = 'N',
                ValIpi = 0,
                PosicaoFiscal = null,
                ValorCustoMedioEL = null,
                EstoqueAtualEL = null,
                CustoEstoqueAtualEL = null
            };

            fatMovimentoDescLivreModulo.CriaRegistroFatMovimentoDescLivre(fatMovimentoDescLivre, transaction: transaction);
            return fatMovimentoDescLivre;
        }

        /// <summary>
        /// Deletes in dependency order: first the order-to-invoice link for the request's Pedido,
        /// then the free-description lines, then the header, so no row is left pointing at a
        /// removed header.
        /// </summary>
        public void ExcluirNfDescricaoLivre(JunExclusaoNotaFiscalDescricaoLivreRequest junExclusaoNotaFiscalDescricaoLivreRequest, DbTransaction transaction = null)
        {
            junPedidoNfModulo.DeletaRegistroJunPedidoNfPorPedido(Empresa, Revenda, junExclusaoNotaFiscalDescricaoLivreRequest.Pedido, transaction);

            // The lines are selected by invoice number, series, transaction type and Contador,
            // with Ordem passed as 0.
            fatMovimentoDescLivreModulo.DeletaRegistroFatMovimentoDescLivre(new DeletaRegistroFatMovimentoDescLivreRequestModel
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroNotaFiscal = junExclusaoNotaFiscalDescricaoLivreRequest.NumeroNotaFiscal,
                SerieNotaFiscal = junExclusaoNotaFiscalDescricaoLivreRequest.SerieNotaFiscal,
                TipoTransacao = junExclusaoNotaFiscalDescricaoLivreRequest.TipoTransacao,
                Contador = junExclusaoNotaFiscalDescricaoLivreRequest.Contador,
                Ordem = 0
            }, transaction);

            // The header delete is the method for headers in the open state and is passed 'A'; it
            // uses the same number, series, type and Contador as the line delete.
            fatMovimentoCapaModulo.DeletaRegistroFatMovimentoCapaEmAberto(Empresa, Revenda, junExclusaoNotaFiscalDescricaoLivreRequest.NumeroNotaFiscal, junExclusaoNotaFiscalDescricaoLivreRequest.SerieNotaFiscal, junExclusaoNotaFiscalDescricaoLivreRequest.TipoTransacao, junExclusaoNotaFiscalDescricaoLivreRequest.Contador, 'A', transaction);
        }
    }
}
