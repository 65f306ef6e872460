/*
 * Serves the televendas attendance screens. It lists parts and services with a cash price,
 * instalment rows and an estimated profit, adds parts or services to a customer's open attendance,
 * removes items, changes part quantities, totals an attendance for payment and closes it by
 * sending the quote over WhatsApp. Adding a part and changing a quantity both go through one
 * selection cycle on selPecaPaiSelectionModulo: PreparaSelecao opens a selection index, the item
 * is priced and changed inside it, AtualizaListaDeSelecionados writes it back, and EncerraSelecao
 * closes it. Helper modules are built once in Inicializa and shared by every method, and most
 * queries run through the inherited DbContext.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Televendas;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.Pecas.Modulos;
using MelveLin.Pecas;
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.ExceptionManager;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento;
using MelveLin.CRM.Modulo;
using MelveLin.Pecas.Compartilhado;
using MelveLin.DTO.Requests.Televendas;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Models.Faturamento.Devolucao;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.Utils.Model;
using MelveLin.Utils.Extensions;

namespace MelveLin.Application.Televendas.Modulos
{
    /// <summary>
    /// Works on one attendance at a time, keyed by empresa, revenda and contato. Either the
    /// attendance type read from the oficina module ('P' or 'O') or the CodigoOrigem passed in
    /// decides whether the balcão or the oficina tables and modules are used.
    /// </summary>
    public class TelAtendimentoModulo : BaseModulo
    {
        /// <summary>
        /// Runs ConsultaItensAutoshop for both the paged parts listing and the single-row lookup in
        /// CarregarPeça. It is always called together with selPecaPaiModulo.
        /// </summary>
        private CompartilhadoPecasFaturamentoModulo compartilhadoPecasFaturamentoModulo { get; set; }
        /// <summary>
        /// Reads the TEL parameter record per empresa and revenda. Its Filiais string drives the
        /// branch stock query and its OpcaoCusto picks the profit method in the parts listing.
        /// TeleAtendimentoAtivo gates the vendor change.
        /// </summary>
        private TelParametroModulo parametroModulo { get; set; }
        private MelveLin.Oficina.Modulo.OfiServicoModulo ofiServicoModulo { get; set; }
        private MelveLin.Oficina.Modulo.OfiAtendimentoModulo ofiAtendimentoModulo { get; set; }
        private AtendimentoBalcaoModulo atendimentoBalcaoModulo { get; set; }
        private AtendimentoOficinaModulo atendimentoOficinaModulo { get; set; }
        private SelPecaPaiModulo selPecaPaiModulo { get; set; }
        /// <summary>
        /// Creates the first selected row for a part in SelecionaPecaIncluindo, using the index
        /// that PreparaSelecao returned.
        /// </summary>
        private SelecaoItensSelPecaPaiModulo selecaoItensSelPecaPaiModulo { get; set; }
        /// <summary>
        /// Owns the selection calls used when a part is added or changed: PreparaSelecao,
        /// AlteraQuantidade, AlteraPrecoPorDesconto, AtualizaListaDeSelecionados and
        /// EncerraSelecao. It is built with the same DbContext as this class, and its calls accept
        /// the DbTransaction passed in.
        /// </summary>
        private SelPecaPaiSelectionModulo selPecaPaiSelectionModulo { get; set; }
        /// <summary>
        /// Builds every helper once. Modules that accept a context receive the inherited DbContext
        /// property, so their queries go through the same context as this class. The rest are
        /// created without arguments.
        /// </summary>
        protected override void Inicializa(IMelveLinDbContext dbContext = null)
        {
            compartilhadoPecasFaturamentoModulo = new CompartilhadoPecasFaturamentoModulo();
            parametroModulo = new TelParametroModulo();
            ofiServicoModulo = new MelveLin.Oficina.Modulo.OfiServicoModulo();
            ofiAtendimentoModulo = new MelveLin.Oficina.Modulo.OfiAtendimentoModulo();
            atendimentoBalcaoModulo = new AtendimentoBalcaoModulo(new BeltaroPromoMotorAlteraOpcaoModulo());
            atendimentoOficinaModulo = new MelveLin.Application.Oficina.Modulo.AtendimentoOficinaModulo(DbContext);
            selPecaPaiModulo = new SelPecaPaiModulo();
            selecaoItensSelPecaPaiModulo = new SelecaoItensSelPecaPaiModulo(DbContext);
            selPecaPaiSelectionModulo = new SelPecaPaiSelectionModulo(new BeltaroPromoMotorModulo(DbContext), new BeltaroPromoMotorAlteraOpcaoModulo(DbContext), DbContext);
        }

        /// <summary>
        /// Passes the context to the base first so that DbContext is set, then calls Inicializa.
        /// Every public method can therefore rely on the helper fields being filled.
        /// </summary>
        public TelAtendimentoModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            Inicializa(dbContext ?? DbContext);
        }

        /// <summary>
        /// Extracts branch codes from a list of 'x.code' pairs. Characters are copied only while a
        /// '.' has been seen and no ',' since. Because the copy happens before the ',' test, each
        /// comma is kept as a separator. Example: "1.10,1.20" gives "10,20". Text before the first
        /// '.' is dropped, and a string with no '.' yields an empty result.
        /// </summary>
        private string SeparaCodigoFilial(string filiais)
        {
            bool incluirVirgula = false;
            string filialEstoque = "";
            foreach (char item in filiais)
            {
                if (incluirVirgula)
                {
                    filialEstoque += item.ToString();
                }

                if (item == '.')
                {
                    incluirVirgula = true;
                }

                if (item == ',')
                {
                    incluirVirgula = false;
                }
            }
            return filialEstoque;
        }
        /// <summary>
        /// Returns the stock balance of one item in each branch listed in the TEL parameter. With
        /// no parameter record, or an empty Filiais value, the method returns an empty list without
        /// querying.
        /// </summary>
        public List<TelEstoqueItemFilial> CarregarEstoqueItemFiliais(TelEstoqueItemFiliaisRequest filtro)
        {
            var filtroParametro = new TelParametroBaseModel()
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            };
            var parametro = parametroModulo.ObterRegistroTelParametro(filtroParametro);
            if (parametro == null || string.IsNullOrEmpty(parametro.Filiais))
            {
                return new List<TelEstoqueItemFilial>();
            }

            string filialEstoque = SeparaCodigoFilial(parametro.Filiais);
            // Only tokens that parse as int survive, each trimmed, so the text placed into the IN
            // list is a comma-separated list of numbers. For example, "10, x,20" becomes "10,20".
            filialEstoque = string.Join(",", filialEstoque.Split(',').Select(f => f.Trim()).Where(f => int.TryParse(f, out _)));
            // Saldo is QTD_CONTABIL minus the sum of the nine reserved or committed quantity
            // columns, so 10 on hand with 3 reserved gives 7. Empresa and item are bound as
            // parameters, while the branch list is placed directly into the text.
            string sql = $@"
                      SELECT 
                      PIR.EMPRESA Empresa, 
                      PIR.REVENDA Revenda, 
                      GR.RAZAO_SOCIAL , 
                      GR.NOME_FANTASIA Loja,  
                      (PIR.QTD_CONTABIL -
                           (PIR.QTD_NEGOCIACAO +
                            PIR.QTD_BOUTIQUE +
                            PIR.QTD_RES_OFICINA +
                            PIR.QTD_ALOCADA +
                            PIR.QTD_ORCADA +
                            PIR.QTD_LITIGIO +
                            PIR.QTD_TERCEIROS +
                            PIR.QTD_CONFERENCIA +
                            PIR.QTD_COMPROMETIDA)) Saldo
                      FROM PEC_ITEM_REVENDA pir
                      INNER JOIN GER_REVENDA gr ON (PIR.EMPRESA = GR.EMPRESA AND PIR.REVENDA = GR.REVENDA)
                      WHERE PIR.EMPRESA = :Empresa                         
                         AND PIR.ITEM_ESTOQUE = :ItemEstoque                         
                         AND PIR.REVENDA IN ( {filialEstoque} ) ";

            // Empresa and ItemEstoque are bound to :Empresa and :ItemEstoque from the anonymous
            // object. Each row is one branch joined to its GER_REVENDA name.
            return DbContext.ObterLista<TelEstoqueItemFilial>(sql, new { filtro.Empresa, filtro.ItemEstoque });
        }

        /// <summary>
        /// Reads the instalment conditions set up for the revenda, joined to the payment condition
        /// for its extra rate. The display name is the instalment count plus 'x', with ' *'
        /// appended when PER_TAXA_ADICIONAL is above zero: 3 with a rate gives '3x *', and 3
        /// without gives '3x'. Both listings copy these rows for every record they return.
        /// </summary>
        public List<TelParcelado> CarregarListaParcelas(int empresa, int revenda)
        {
            string sql = @" SELECT 
                        TPP.CONDICAO codigo, 
                        TPP.PARCELA parcelas, 
                        CASE 
                        	WHEN FCP.PER_TAXA_ADICIONAL > 0 THEN CONCAT(TPP.PARCELA , 'x *')
                        	ELSE CONCAT(TPP.PARCELA , 'x') 
                        END nome,
                        FCP.PER_TAXA_ADICIONAL taxaAdicional
                        FROM TEL_PARAMETRO_PAGAMENTO tpp
                        INNER JOIN FAT_CONDICAO_PAGAMENTO fcp ON (TPP.EMPRESA = FCP.EMPRESA AND TPP.CONDICAO = FCP.CONDICAO)
                        WHERE TPP.EMPRESA = :empresa AND TPP.REVENDA = :revenda
                    ";

            return DbContext.ObterLista<TelParcelado>(sql, new { empresa, revenda });
        }

        /// <summary>
        /// Finds the item's latest entry invoice in the revenda. It keeps transaction type 'E',
        /// subtype 'N' and header status 'F', and takes the highest OPERACAO among such invoices
        /// for the item. The null check below covers the case where no row comes back.
        /// </summary>
        public ConsultaUltimoCusto CarregarUltimoCusto(int empresa, int revenda, int itemEstoque)
        {
            string sql = @"SELECT 
                           FMC.NUMERO_NOTA_FISCAL NumeroNF, 
                           FMI.VAL_CUSTO_MEDIO CustoMedio, 
                           FMI.VAL_TOTAL_NOTA_ITEM TotalItemNF, 
                           FMI.VAL_IPI ValorIPI, 
                           FMI.QUANTIDADE Quantidade, 
                           FMI.IMPOSTO_IMPORTACAO  ValorImportacao,
                           FMI.ITEM_ESTOQUE ItemEstoque,
                           PIE.PRECO_CUSTO PrecoCusto,
                           FMC.DTA_ENTRADA_SAIDA, 
                           fmc.Dta_Documento
                         FROM FAT_MOVIMENTO_ITEM FMI 
                         INNER JOIN FAT_MOVIMENTO_CAPA FMC 
                           ON (FMI.EMPRESA = FMC.EMPRESA) 
                           AND (FMI.REVENDA = FMC.REVENDA) 
                           AND (FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL) 
                           AND (FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL) 
                           AND (FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) 
                           AND (FMI.CONTADOR = FMC.CONTADOR) 
                         INNER JOIN FAT_TIPO_TRANSACAO FTT 
                           ON (FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO) 
                         INNER JOIN PEC_ITEM_ESTOQUE PIE 
                           ON (FMI.EMPRESA = PIE.EMPRESA AND FMI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                         WHERE FMI.EMPRESA = :empresa
                           AND FMI.REVENDA = :revenda
                           AND FTT.TIPO = 'E' 
                           AND FMC.STATUS = 'F'
                           AND FTT.SUBTIPO_TRANSACAO = 'N'
                           AND FMI.ITEM_ESTOQUE = :itemEstoque
                           AND FMC.OPERACAO = (
                             SELECT MAX(FMC2.OPERACAO) 
                             FROM FAT_MOVIMENTO_ITEM FMI2 
                             INNER JOIN FAT_MOVIMENTO_CAPA FMC2 
                               ON (FMI2.EMPRESA = FMC2.EMPRESA) 
                               AND (FMI2.REVENDA = FMC2.REVENDA) 
                               AND (FMI2.NUMERO_NOTA_FISCAL = FMC2.NUMERO_NOTA_FISCAL) 
                               AND (FMI2.SERIE_NOTA_FISCAL  = FMC2.SERIE_NOTA_FISCAL) 
                               AND (FMI2.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO) 
                               AND (FMI2.CONTADOR       = FMC2.CONTADOR) 
                             INNER JOIN FAT_TIPO_TRANSACAO FTT2 
                               ON (FMI2.TIPO_TRANSACAO = FTT2.TIPO_TRANSACAO) 
                             WHERE FMI2.EMPRESA = :empresa
                               AND FMI2.REVENDA = :revenda
                               AND FMI2.ITEM_ESTOQUE = :itemEstoque
                               AND FTT2.TIPO = 'E' 
                               AND FMC2.STATUS = 'F'
                               AND FTT2.SUBTIPO_TRANSACAO = 'N')
                      ";

            var ultimoCusto = DbContext.Obter<ConsultaUltimoCusto>(sql, new { empresa, revenda, itemEstoque });

            // The quantity guard avoids dividing by zero. With quantity 0, or with no row,
            // CustoCompra and UltimaAquisicaoCompra are not set here.
            if (ultimoCusto != null && ultimoCusto.Quantidade > 0)
            {
                // Both figures are divided by the quantity to give unit values, and the last
                // acquisition adds IPI to the note item total first. Example: VAL_CUSTO_MEDIO 50,
                // total 100, IPI 10 and quantity 5 give CustoCompra 10 and UltimaAquisicaoCompra
                // 22.
                ultimoCusto.CustoCompra = ultimoCusto.CustoMedio / ultimoCusto.Quantidade;
                ultimoCusto.UltimaAquisicaoCompra = (ultimoCusto.TotalItemNF + ultimoCusto.ValorIPI) / ultimoCusto.Quantidade;
            }

            return ultimoCusto;
        }

        /// <summary>
        /// Prices one unit of a listed part through the selection module's pricing calls, without
        /// opening a selection with PreparaSelecao. Everything except the part comes from
        /// filtro.DadosAdicionais.ConfiguracaoBase and its Contato.
        /// </summary>
        public SelPecaPaiInsereNaSelecaoModel CarregarSelItem(
            SelPecaPaiModel peca,
            SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel> filtro)
        {
            SelPecaPaiDadosOrigemParaSelecao itemParaSelecionar = new SelPecaPaiDadosOrigemParaSelecao();
            IdentificadorBaseAtendimentoModel identificador = new IdentificadorBaseAtendimentoModel();

            itemParaSelecionar.ItemEstoque = peca.CodigoEstoque;
            itemParaSelecionar.ValorUnitario = peca.Preco;
            // Quantity 1 makes detalhesDesconto.valorTotal a one-unit price. ListagemPecasPaginado
            // shows that price as PrecoAvista and divides it into instalments.
            itemParaSelecionar.Quantidade = 1;

            identificador.Empresa = filtro.DadosAdicionais.ConfiguracaoBase.Empresa;
            identificador.Revenda = filtro.DadosAdicionais.ConfiguracaoBase.Revenda;
            identificador.Usuario = filtro.DadosAdicionais.ConfiguracaoBase.Usuario;
            identificador.CodigoOrigem = filtro.DadosAdicionais.ConfiguracaoBase.CodigoOrigem;

            // ConfiguraPermissoesSelecaoDeItem creates the model. The following lines fill
            // contato, item data, valorizacao and origin data on it.
            SelPecaPaiInsereNaSelecaoModel novoItem = selPecaPaiSelectionModulo.ConfiguraPermissoesSelecaoDeItem(
                filtro.DadosAdicionais.ConfiguracaoBase.Usuario,
                filtro.DadosAdicionais.ConfiguracaoBase.Empresa,
                filtro.DadosAdicionais.ConfiguracaoBase.Revenda,
                null,
                filtro.DadosAdicionais.Contato);
            novoItem.contato = filtro.DadosAdicionais.Contato;
            novoItem.dadosDoItem = itemParaSelecionar;
            novoItem.valorizacao = selPecaPaiSelectionModulo.VerificaValorizacao(
                novoItem.dadosDoItem,
                novoItem.contato,
                identificador);
            novoItem.dadosOrigem = selPecaPaiSelectionModulo.NovoItemParaSelecao(identificador, "");
            // Runs last, after contato, dadosDoItem, valorizacao and dadosOrigem are set, because
            // it receives the whole novoItem. The listing reads valorTotal, custoUnitario and
            // impostos from its result.
            novoItem.detalhesDesconto = selPecaPaiSelectionModulo.CalculaDetalhesDesconto(novoItem);
            return novoItem;
        }
        /// <summary>
        /// Wraps the oficina service search for the televendas screen. Each service gets a cash
        /// price, a profit figure and one instalment row per configured condition, and the paging
        /// fields are copied from the source result.
        /// </summary>
        public SQLPaginacaoResultado<TelServicosModel> ListagemServicosPaginado(SQLPaginacaoRequest<ServicosAtendimentoOficinaFiltroModel, ConsultaServicosAtendimentoOficinaModel> filtro)
        {
            var retorno = new SQLPaginacaoResultado<TelServicosModel>();

            var dado = ofiServicoModulo.ConsultaServicosAutoShop(filtro);

            // Loaded once before the loop, since the conditions depend only on empresa and
            // revenda.
            var listaParcelas = CarregarListaParcelas(filtro.DadosAdicionais.Empresa, filtro.DadosAdicionais.Revenda);
            retorno.Registros = new();
            foreach (var item in dado.Registros)
            {
                double valorServico;
                double custoServico;

                // The price is the unit value times the time units, and the cost is the time units
                // times the labour cost, both rounded to cents. Example: unit 80.00, 1.5 time
                // units and labour cost 40.00 give price 120.00, cost 60.00 and Lucro 60.00.
                // Without a unit value, price and cost are both 0, so Lucro and every instalment
                // are 0 as well.
                if (item.ValServicoUnitario != null)
                {
                    valorServico = Math.Round((double)item.ValServicoUnitario * item.UnidadeTempo, 2);
                    custoServico = Math.Round(item.UnidadeTempo * item.CustoMaoObra, 2);
                }
                else
                {
                    valorServico = 0;
                    custoServico = 0;
                }
                // Every instalment row repeats the full price as ValorTotal and divides it by the
                // instalment count, so 120.00 over 3 gives 40.00 each. The additional rate is
                // copied onto the row but is not applied to the amounts.
                List<TelParcelado> listaParcelado = new();
                foreach (var parcela in listaParcelas)
                {
                    listaParcelado.Add(new TelParcelado
                    {
                        Codigo = parcela.Codigo,
                        Nome = parcela.Nome,
                        Parcelas = parcela.Parcelas,
                        TaxaAdicional = parcela.TaxaAdicional,
                        ValorTotal = Math.Round(valorServico, 2),
                        ValorParcela = Math.Round(valorServico / parcela.Parcelas, 2),
                    });
                }
                var itemRetorno = new TelServicosModel()
                {
                    Servico = item.Servico,
                    MaoDeObra = item.MaoDeObra,
                    DescricaoResumida = item.DesResumida,
                    PrecoAvista = valorServico,
                    Lucro = (valorServico - custoServico),
                    ListaParcelado = listaParcelado
                };
                retorno.Registros.Add(itemRetorno);
            }
            // Paging metadata is copied as is, because each source record produces exactly one
            // output record.
            retorno.PaginaAnterior = dado.PaginaAnterior;
            retorno.PaginaAtual = dado.PaginaAtual;
            retorno.PrimeiraPagina = dado.PrimeiraPagina;
            retorno.BrirazoPagina = dado.BrirazoPagina;
            retorno.TotalPaginas = dado.TotalPaginas;
            retorno.TotalRegistros = dado.TotalRegistros;
            retorno.TotalRegistrosPaginaAtual = dado.TotalRegistrosPaginaAtual;
            return retorno;
        }

        /// <summary>
        /// Lists parts for the televendas screen with price, instalments and profit. Each row is
        /// priced through CarregarSelItem and costed through CarregarUltimoCusto, so every record
        /// on the page adds two lookups to the paged query.
        /// </summary>
        public SQLPaginacaoResultado<TelPecasModel> ListagemPecasPaginado(SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel> filtro)
        {
            var empresa = filtro.DadosAdicionais.ConfiguracaoBase.Empresa;
            var revenda = filtro.DadosAdicionais.ConfiguracaoBase.Revenda;
            long contato = (long)filtro.DadosAdicionais.Contato;
            
            // Writes the contact's transaction type into the caller's filter before the query, so
            // both the search and the later CarregarSelItem calls see it. The caller's object is
            // changed as well.
            filtro.DadosAdicionais.TipoTransacao = 
                AtendimentoBalcaoModulo.GetTipoTransacaoEValorizacao(empresa, revenda, contato).TipoTransacao;

            List<TelPecasModel> retorno = new();

            var filtroParametro = new TelParametroBaseModel()
            {
                Empresa = empresa,
                Revenda = revenda
            };
            // May be null when the revenda has no TEL parameter. The switch below then falls into
            // the null case and uses custo médio.
            var parametro = parametroModulo.ObterRegistroTelParametro(filtroParametro);
            var dado = compartilhadoPecasFaturamentoModulo.ConsultaItensAutoshop(selPecaPaiModulo, filtro);

            var listaParcelas = CarregarListaParcelas(empresa, revenda);
            foreach (var item in dado.Registros)
            {
                // The selection pricing supplies the price and the fallback cost. The last
                // purchase supplies the alternative costs and the import value used by the profit
                // methods.
                SelPecaPaiInsereNaSelecaoModel selItem = CarregarSelItem(item, filtro);
                ConsultaUltimoCusto pecaUltimaCompra = CarregarUltimoCusto(empresa, revenda, item.CodigoEstoque);

                List<TelParcelado> listaParcelado = new();
                foreach (var parcela in listaParcelas)
                {
                    // Instalments are built from the one-unit selection price, rounded to cents,
                    // with the same division per instalment count as the services listing.
                    listaParcelado.Add(new TelParcelado
                    {
                        Codigo = parcela.Codigo,
                        Nome = parcela.Nome,
                        Parcelas = parcela.Parcelas,
                        TaxaAdicional = parcela.TaxaAdicional,
                        ValorTotal = Math.Round(selItem.detalhesDesconto.valorTotal, 2),
                        ValorParcela = Math.Round(selItem.detalhesDesconto.valorTotal / parcela.Parcelas, 2),
                    });
                } 
                var novo = new TelPecasModel()
                {
                    CodigoEstoque = item.CodigoEstoque,
                    DescricaoItemEstoque = item.DescricaoItemEstoque,
                    ItemEstoquePublico = item.ItemEstoquePublico,
                    PrecoAvista = selItem.detalhesDesconto.valorTotal,
                    Valorizacao = item.Valorizacao,
                    ListaParcelado = listaParcelado,
                    Marca = item.NomeMarca,
                    UnidadeMedida = item.UnidadeMedida
                };

                // OpcaoCusto chooses the cost base: 'R' uses the item's recompra price, 'U' the
                // last purchase unit cost, and 'M' or a missing value the selection's unit cost.
                // Any other letter matches no case, so Lucro keeps the value TelPecasModel starts
                // with.
                switch (parametro?.OpcaoCusto)
                {
                    case 'R': novo.Lucro = CalculaLucroPorRecompra(selItem, pecaUltimaCompra, novo); break;
                    case 'U': novo.Lucro = CalculaLucroPorUltimaCompra(selItem, pecaUltimaCompra, novo); break;
                    case 'M':
                    case null: novo.Lucro = CalculaLucroPorCustoMedio(selItem, pecaUltimaCompra, novo); break;
                }

                retorno.Add(novo);
            }

            // Registros is the rebuilt list, and the paging metadata is taken from the item query
            // so that page counts match it.
            return new SQLPaginacaoResultado<TelPecasModel>()
            {
                Registros = retorno,
                PaginaAnterior = dado.PaginaAnterior,
                PaginaAtual = dado.PaginaAtual,
                PrimeiraPagina = dado.PrimeiraPagina,
                BrirazoPagina = dado.BrirazoPagina,
                TotalPaginas = dado.TotalPaginas,
                TotalRegistros = dado.TotalRegistros,
                TotalRegistrosPaginaAtual = dado.TotalRegistrosPaginaAtual
            };
        }

        /// <summary>
        /// Returns 0 whenever the cost compares equal to zero through IsEqual, so an item with no
        /// known cost shows no profit rather than its full price. Example: price 100, cost 60,
        /// taxes 12 and import 3 give 25 with 'S' and 40 otherwise. Every caller in this class
        /// passes four arguments, so the default 'N' always applies here and the tax and import
        /// values do not change the result.
        /// </summary>
        private static double CalculoLucro(double valorAVista, double valorCusto, double valorImpostos, double valorImportacao, char descontaImposto = 'N')
        {
            if (valorCusto.IsEqual(0))
            {
                return 0;
            }

            if (descontaImposto == 'S')
            {
                // Lucro real, retirando o Custo, Imposto e Imposto de Importacao do valor total da venda
                return Math.Round(valorAVista - valorCusto - valorImpostos - valorImportacao, 2);
            }
            else
            {
                // Lucro bruto, desconsidera imposto
                return Math.Round(valorAVista - valorCusto, 2);
            }
        }

        /// <summary>
        /// Cost order: the item's PrecoCusto when above zero, otherwise the last purchase's
        /// CustoCompra. With no last purchase at all, the selection's unit cost is used. Example:
        /// PrecoCusto 0 and CustoCompra 12 give cost 12, so a price of 20 yields Lucro 8.
        /// </summary>
        private static double CalculaLucroPorRecompra(SelPecaPaiInsereNaSelecaoModel pecaSelItem, ConsultaUltimoCusto pecaUltimaCompra, TelPecasModel novo)
        {
            double custoImportacao = 0;
            double custoUnitario = pecaSelItem.detalhesDesconto.custoUnitario;

            if (pecaUltimaCompra != null)
            {
                custoImportacao = pecaUltimaCompra.ValorImportacao;
                if (pecaUltimaCompra.PrecoCusto > 0)
                {
                    custoUnitario = pecaUltimaCompra.PrecoCusto;
                }
                else
                {
                    custoUnitario = pecaUltimaCompra.CustoCompra;
                }
            }

            return CalculoLucro(Convert.ToDouble(novo.PrecoAvista), custoUnitario, SelPecaPaiSelectionModulo.ImpostoTotal(pecaSelItem.detalhesDesconto.impostos), custoImportacao);
        }

        /// <summary>
        /// When a last purchase exists, its CustoCompra is used even when it is zero, which makes
        /// CalculoLucro return 0. Only a missing purchase falls back to the selection's unit cost.
        /// </summary>
        private static double CalculaLucroPorUltimaCompra(SelPecaPaiInsereNaSelecaoModel pecaSelItem, ConsultaUltimoCusto pecaUltimaCompra, TelPecasModel novo)
        {
            double custoImportacao = 0;
            double custoUnitario = pecaSelItem.detalhesDesconto.custoUnitario;

            if (pecaUltimaCompra != null)
            {
                custoImportacao = pecaUltimaCompra.ValorImportacao;
                custoUnitario = pecaUltimaCompra.CustoCompra;
            }

            return CalculoLucro(Convert.ToDouble(novo.PrecoAvista), custoUnitario, SelPecaPaiSelectionModulo.ImpostoTotal(pecaSelItem.detalhesDesconto.impostos), custoImportacao);
        }

        /// <summary>
        /// The cost is always the selection's unit cost. The last purchase contributes only the
        /// import value, which matters only in CalculoLucro's 'S' form.
        /// </summary>
        private static double CalculaLucroPorCustoMedio(SelPecaPaiInsereNaSelecaoModel pecaSelItem, ConsultaUltimoCusto pecaUltimaCompra, TelPecasModel novo)
        {
            double custoImportacao = 0;
            double custoUnitario = pecaSelItem.detalhesDesconto.custoUnitario;

            if (pecaUltimaCompra != null)
            {
                custoImportacao = pecaUltimaCompra.ValorImportacao;
            }

            return CalculoLucro(Convert.ToDouble(novo.PrecoAvista), custoUnitario, SelPecaPaiSelectionModulo.ImpostoTotal(pecaSelItem.detalhesDesconto.impostos), custoImportacao);
        }

        /// <summary>
        /// Adds one part to the contact's attendance cart. It resolves the origin, the price
        /// policy, the transaction type and the part row, packs them into
        /// SelecionaPecaIncluindoModel and hands over to SelecionaPecaIncluindo, which runs the
        /// selection cycle and persists the item. pecParametro and dbTransaction are only passed
        /// along.
        /// </summary>
        public string IncluirPecaCarrinho(TelItemCarrinhoRequest filtro, IPecParametroModulo pecParametro = null, DbTransaction dbTransaction = null, bool origemOs = false)
        {
            var empresa = filtro.Empresa;
            var revenda = filtro.Revenda;
            var usuario = filtro.Usuario;
            var contato = filtro.Contato;
            var quantidade = filtro.Quantidade;
            var codigoOrigem = filtro.CodigoOrigem;

            // The attendance supplies TipoAtendimento and NroOs. Both are needed later, and the
            // type decides where the part is stored.
            var atendimento = CarregarTeleAtendimento(empresa, revenda, contato);
            // When no origin is given, it is derived from the attendance type: 'P' gives 32 and
            // 'O' gives 27, and any other type leaves 0. The value is written back into filtro, so
            // the caller sees the derived origin.
            if (filtro.CodigoOrigem == 0)
            {
                if (atendimento.TipoAtendimento == "P")
                {
                    codigoOrigem = 32;
                }
                if (atendimento.TipoAtendimento == "O")
                {
                    codigoOrigem = 27;
                }

                filtro.CodigoOrigem = codigoOrigem;
            }

            IdentificadorBaseAtendimentoModel identificador = new IdentificadorBaseAtendimentoModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Usuario = usuario,
                CodigoOrigem = codigoOrigem
            };
            var filtroBalcao = new FiltroSelPecaPaiModel()
            {
                Contato = contato,
                TipoPesquisa = "I",
                CodigoEstoque = filtro.ItemEstoque,
                ConfiguracaoBase = identificador,
            };

            // A policy of 0 or more is used as given. A negative value asks selPecaPaiModulo to
            // choose one for the contact. InclusaoRapidaPecaAutoshop sends 0 when its own policy
            // is null, so in that case policy 0 is used.
            int politica;
            if (filtro.PoliticaPreco >= 0)
            {
                politica = filtro.PoliticaPreco;
            }
            else
            {
                var politicaPreco = selPecaPaiModulo.SelecionaPoliticaPreco(identificador, contato, null, false);
                politica = politicaPreco.PoliticaSelecionada;
            }

            // The contact's transaction type goes into the selection parameters.
            // SelecionaPecaIncluindo also passes it to PreparaSelecao through
            // ParametrosSelecaoPecasModel.
            var getTipoTransacao = AtendimentoBalcaoModulo.GetTipoTransacaoEValorizacao(empresa, revenda, contato);

            // Runs the item search with a page size of 1 for the stock code and search type set in
            // filtroBalcao. SelecionaPecaIncluindo takes Registros[0] of this result.
            var peca = CarregarPeça(filtroBalcao);
            var parametrosSelecionaPecaIncluindo = new ParametrosSelecionaPecaIncluindo()
            {
                Transacao = getTipoTransacao.TipoTransacao,
                Contato = contato,
                Politica = politica,
                Quantidade = quantidade,
                TipoAtendimento = atendimento.TipoAtendimento,
                NroOs = atendimento.NroOs,
                PerDesconto = filtro.PerDesconto,
                ItemNovoMovEstoque = filtro.ItemNovoMovEst
            };

            var selecionaPecaIncluindo = new SelecionaPecaIncluindoModel
            {
                DadosAdicionais = filtroBalcao,
                Pecas = peca,
                ParamSelPecInc = parametrosSelecionaPecaIncluindo,
                EstoqueZero = filtro.EstoqueZero,
                OrigemOs = origemOs,
                TransferenciaSimplificada = filtro.TransferenciaSimplificada,
                ItemTransferencia = filtro.ItemTransferencia,
                QuantidadeProvidencia = filtro.QuantidadeProvidencia
            };

            var retorno = SelecionaPecaIncluindo(selecionaPecaIncluindo, pecParametro, dbTransaction);

            return retorno;
        }

        /// <summary>
        /// Runs the selection cycle for one part and then persists it. The steps must stay in this
        /// order: PreparaSelecao opens the index that every later call uses, and SelecionaItemNovo
        /// creates the row. Quantity and discount are then changed on it,
        /// AtualizaListaDeSelecionados stores it and returns the item counter, and the item is
        /// written to the balcão or oficina attendance. EncerraSelecao closes the index last. All
        /// selection calls share dbTransaction.
        /// </summary>
        private string SelecionaPecaIncluindo(SelecionaPecaIncluindoModel seleciona, IPecParametroModulo pecParametro = null, DbTransaction dbTransaction = null)
        {
            // Identifies the attendance for the selection. The transaction type comes from the
            // contact, and NroOs from the attendance lookup is passed as OrdemServico.
            var selecaoDados = new ParametrosSelecaoPecasModel()
            {
                Empresa = seleciona.DadosAdicionais.ConfiguracaoBase.Empresa,
                Revenda = seleciona.DadosAdicionais.ConfiguracaoBase.Revenda,
                Contato = seleciona.ParamSelPecInc.Contato,
                TipoTransacao = seleciona.ParamSelPecInc.Transacao,
                OrdemServico = seleciona.ParamSelPecInc.NroOs,
            };

            var configuracao = new SelPecaPaiConfiguraOrigemModel()
            {
                configuracaoOrigem = seleciona.DadosAdicionais.ConfiguracaoBase,
                parametrosSelecao = selecaoDados
            };

            // cria seleção de peças do usuário
            var selPreparo = selPecaPaiSelectionModulo.PreparaSelecao(configuracao, null, false, null, null, dbTransaction: dbTransaction);

            // PrecoAConsiderar 1 and the chosen policy go with the part. If the item search found
            // nothing, Registros[0] throws and nothing after this point runs, including
            // EncerraSelecao.
            var itemSelecionado = new SelPecaPaiInsereItemModel()
            {
                NumeroDeOrdem = selPreparo.IndiceSelecao,
                PrecoAConsiderar = 1,
                PoliticaPreco = seleciona.ParamSelPecInc.Politica,
                ItemSelecionado = seleciona.Pecas.Registros[0],
                Filtro = seleciona.DadosAdicionais,
                TransferenciaSimplificada = null
            };

            var novoSelItem = selecaoItensSelPecaPaiModulo.SelecionaItemNovo(itemSelecionado, dbTransaction: dbTransaction);
            novoSelItem.ItemTransferencia = seleciona.ItemTransferencia;

            // Both sides are cast to decimal before comparing. AlteraQuantidade runs only when the
            // requested quantity differs from the one SelecionaItemNovo set, so a request for that
            // same quantity skips the call.
            if ((decimal)seleciona.ParamSelPecInc.Quantidade != (decimal)novoSelItem.dadosDoItem.Quantidade)
            {
                novoSelItem = selPecaPaiSelectionModulo.AlteraQuantidade(novoSelItem, seleciona.ParamSelPecInc.Quantidade, numeroDeOrdem: selPreparo.IndiceSelecao, dbTransaction: dbTransaction);
            }

            // PerDesconto is nullable, and a null value fails the comparison, so .Value is read
            // only when a positive percentage exists. The discount is applied after the quantity
            // change, so the model it receives already carries the final quantity.
            if (seleciona.ParamSelPecInc.PerDesconto > decimal.Zero)
            {
                novoSelItem = selPecaPaiSelectionModulo.AlteraPrecoPorDesconto(novoSelItem, null, (double)seleciona.ParamSelPecInc.PerDesconto.Value, true, dbTransaction: dbTransaction);
            }

            // Stores the item in the selection and returns its counter. The counter is copied onto
            // dadosDoItem, so the balcão or oficina write carries the same counter.
            var resultado = selPecaPaiSelectionModulo.AtualizaListaDeSelecionados(novoSelItem, selPreparo.IndiceSelecao, null, dbTransaction: dbTransaction);

            novoSelItem.dadosDoItem.ContadorItem = resultado.ContadorItem;

            // The attendance type decides the target: 'P' writes through
            // atendimentoBalcaoModulo.GravarItem, and 'O' through
            // atendimentoOficinaModulo.InserirPeca. Any other type writes nothing, but the
            // selection is still closed and the success text is returned.
            if (seleciona.ParamSelPecInc.TipoAtendimento == "P") // Balcão
            {
                atendimentoBalcaoModulo.GravarItem(novoSelItem, true, true, null, null, false, true);
            }
            if (seleciona.ParamSelPecInc.TipoAtendimento == "O") // Oficina
            {
                // Carries the stock-zero and transfer flags from the request.
                // ItemProvidenciaCompra is true whenever a provision quantity above zero was
                // requested.
                var parametrosAdicionaisInserePeca = new InseriPecaParametrosAdicionais()
                {
                    EstoqueZero = seleciona.EstoqueZero,
                    ItemNovoMovEst = seleciona.ParamSelPecInc.ItemNovoMovEstoque,
                    ItemProvidenciaCompra = seleciona.QuantidadeProvidencia > 0,
                    TransferenciaSimplificada = seleciona.TransferenciaSimplificada
                };

                atendimentoOficinaModulo.InserirPeca(novoSelItem, true, dbTransaction, pecParametro, parametrosAdicionaisInserePeca);
            }
            // Closes the index opened by PreparaSelecao. It runs only when every earlier step
            // returned normally.
            selPecaPaiSelectionModulo.EncerraSelecao(seleciona.DadosAdicionais.ConfiguracaoBase, selPreparo.IndiceSelecao, dbTransaction: dbTransaction, itemNovoMovEst: seleciona.ParamSelPecInc.ItemNovoMovEstoque, origemOs: seleciona.OrigemOs);

            return "Peça inserida/alteração com sucesso!";
        }

        /// <summary>
        /// Asks for page 1 with one record, so only the first match of the filter is returned.
        /// </summary>
        private SQLPaginacaoResultado<SelPecaPaiModel> CarregarPeça(FiltroSelPecaPaiModel dadosAdicionais)
        {
            var peca = new SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel>()
            {
                Pagina = 1,
                ItensPorPagina = 1,
                DadosAdicionais = dadosAdicionais
            };

            return compartilhadoPecasFaturamentoModulo.ConsultaItensAutoshop(selPecaPaiModulo, peca);
        }

        /// <summary>
        /// Looks up the contact's attendance through the oficina module. Its TipoAtendimento and
        /// NroOs drive both part and service inclusion.
        /// </summary>
        private ProcurarTeleAtendimentoResult CarregarTeleAtendimento(int empresa, int revenda, long contato)
        {
            var modeloRequisicao = new ProcurarTeleAtendimentoRequest()
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
            };

            var atendimento = ofiAtendimentoModulo.ProcurarTeleAtendimento(modeloRequisicao);
            return atendimento;
        }

        /// <summary>
        /// Adds a labour item to an oficina attendance. Non-oficina attendances are refused with a
        /// message. The quote permission is then checked, the service row is read by its labour
        /// code, and the item is selected and inserted through atendimentoOficinaModulo.
        /// </summary>
        public string IncluirServicoCarrinho(TelItemCarrinhoRequest filtro)
        {
            var manipulaOrcamentoModulo = new MelveLin.Application.Oficina.Modulo.ManipulaOrcamentoModulo();

            var atendimento = CarregarTeleAtendimento(filtro.Empresa, filtro.Revenda, filtro.Contato);
            if(atendimento.TipoAtendimento != "O")
            {
                return "Atendimento não é oficina, inclusão abortada!";
            }
            
            var alteraOrcamento = new PermiteAlterarOrcamentoRequest
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                Contato = filtro.Contato,
                Usuario = filtro.Usuario,
                Operacao = OperacaoAlteracaoOrcamento.ExcluirPeca
            };
            if (manipulaOrcamentoModulo.PermiteAlterarOrcamento(alteraOrcamento))
            {
                return "Não permite Alterar Orçamento!";
            }

            // Reads the service by the labour code in filtro. The request's Tempo becomes the
            // quantity, and the service's unit value becomes the price.
            var servico = CarregarServico(filtro);
            var servicoItem = new ManutencaoAtendimentoServicosItem()
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                Usuario = filtro.Usuario,
                Contato = filtro.Contato,
                MaoDeObra = filtro.MaoDeObra,
                Descricao = servico.DesResumida,
                Quantidade = filtro.Tempo,
                Servico = servico.Servico,
                ValUnitario = (double)servico.ValServicoUnitario
            };

            // SelecionaNovoServico prepares the item and InserirServico stores the model it
            // returns, so the two calls must stay in this order.
            servicoItem = atendimentoOficinaModulo.SelecionaNovoServico(servicoItem, 'E');
            servicoItem = atendimentoOficinaModulo.InserirServico(servicoItem, null, true, true);

            return "Serviço incluido com sucesso!";
        }

        /// <summary>
        /// Builds a one-record page for the labour code and returns the first row. An empty result
        /// makes Registros[0] throw.
        /// </summary>
        private ServicosAtendimentoOficinaModel CarregarServico(TelItemCarrinhoRequest filtro)
        {
            var consulta = new ConsultaServicosAtendimentoOficinaModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                Contato = filtro.Contato,
                MaoDeObra = filtro.MaoDeObra
            };

            var modeloRequisicao = new SQLPaginacaoRequest<ServicosAtendimentoOficinaFiltroModel, ConsultaServicosAtendimentoOficinaModel>()
            {
                Pagina = 1,
                ItensPorPagina = 1,
                DadosAdicionais = consulta
            };

            return ofiServicoModulo.ConsultaServicosAutoShop(modeloRequisicao).Registros[0];
        }

        /// <summary>
        /// Routes a cart request. A positive ItemEstoque means a part; otherwise a non-empty
        /// MaoDeObra means a service. When both are set the part wins, and with neither the method
        /// returns a message and writes nothing.
        /// </summary>
        public string GravarItemCarrinho(TelItemCarrinhoRequest filtro, IPecParametroModulo pecParametro = null)
        {
            var retorno = "";
            if (filtro.ItemEstoque > 0)
            {
                retorno = IncluirPecaCarrinho(filtro, pecParametro);
            }
            else if (!string.IsNullOrEmpty(filtro.MaoDeObra))
            {
                retorno = IncluirServicoCarrinho(filtro);
            }
            else
            {
                retorno = "Nenhuma peça ou serviço informado, nenhum item incluido!";
            }

            return retorno;
        }

        /// <summary>
        /// Makes the current user the vendor of an attendance opened through televendas. Cases that
        /// do not apply end with an empty string, and refusals return a message. On success the
        /// method updates the vendor and the forwarded user.
        /// </summary>
        public string AlteraVendedorQuandoClienteInformaCupomDoTelevendas(
            int empresa,
            int revenda,
            int usuario,
            long cupom,
            char origem)
        {
            // An empty string means there is nothing to do. That covers no coupon, tele-attendance
            // inactive for the revenda, and a current user who already opened the attendance.
            if (cupom <= 0)
            {
                return "";
            }

            var telParametro = new TelParametroBaseModel()
            {
                Empresa = empresa,
                Revenda = revenda
            };

            var parametroTele = parametroModulo.TeleAtendimentoAtivo(telParametro);
            if (parametroTele != 'S')
            {
                return "";
            }

            //Rotina deve ser validada antes de executar o preço total do orçamento para popular o valor de itens do atendimento.
            //Observação: Obter atendimento sem transação pode ocasionar algumas divergências de valores caso exista transações pendentes.
            var cac = new CacContatoModulo();
            var usuarioAtendimento = cac.ObterUsuarioAbriuAtendimento(empresa, revenda, cupom);
            if (usuarioAtendimento == usuario)
            {
                return "";
            }

            // If the attendance was already forwarded to a user other than the one who opened it,
            // it is left as it is.
            var usuarioEncaminhado = cac.ObterUsuarioEncaminhadoAtendimento(empresa, revenda, cupom);
            if (usuarioAtendimento != usuarioEncaminhado)
            {
                return "";
            }

            var vend = new FatVendedorModulo();
            int codTipoFuncionario;
            // The vendor code and the employee type both come from the user. A code of 0 or below
            // means the user is not a vendor in this revenda.
            var codVend = vend.BuscaVendedorPorUsuario(empresa, revenda, usuario, out codTipoFuncionario);
            if (codVend <= 0)
            {
                return "Não pode alterar vendedor de atendimento vindo do televendas [Usuário não cadastro como vendedor na revenda].";
            }

            var depto = new GerDepartamentoModulo();
            var departamentoUsuario = depto.ObterIdentificacaoDepartamento(empresa, revenda, codTipoFuncionario);
            // Origin 'O' needs an 'O' department, and origins 'P' or 'B' need a 'B' department.
            // Any other origin skips the department check.
            if (origem == 'O' && departamentoUsuario != "O")
            {
                return "Não pode alterar vendedor de atendimento vindo do televendas [Departamento do usuário não pertence a oficina].";
            }

            if (origem == 'P' || origem == 'B')
            {
                if (departamentoUsuario != "B")
                {
                    return "Não pode alterar vendedor de atendimento vindo do televendas [Departamento do usuário não pertence ao balcão].";
                }
            }

            // This local instance shadows the field of the same name. The vendor update goes
            // through it, and then the contact's forwarded user is set to the current user.
            MelveLin.Oficina.Modulo.OfiAtendimentoModulo ofiAtendimentoModulo = new MelveLin.Oficina.Modulo.OfiAtendimentoModulo();
            ofiAtendimentoModulo.AtualizaVendedorAtendimento(empresa, revenda, cupom, codVend);

            cac.AtualizaUsuarioEncaminhadoContato(empresa, revenda, cupom, usuario);

            return "Vendedor alterado com sucesso!";
        }

        /// <summary>
        /// Quick-adds a part by code, EAN or reference. The code is resolved to exactly one item,
        /// which is passed to IncluirPecaCarrinho as a new cart request.
        /// </summary>
        public string InclusaoRapidaPecaAutoshop(SelPecaPaiInclusaoRapidaNaSelecaoModel model, IPecParametroModulo pecParametro = null)
        {
            try
            {
                int itemEstoque = RetornarPecaInclusaoRapida(model);

                // The quantity is truncated to int, so 2.7 becomes 2, and a null policy becomes 0,
                // which IncluirPecaCarrinho treats as a chosen policy. CodigoOrigem goes through
                // as given, so 0 still triggers origin derivation there.
                var novoTelItemCarrinhoRequest = new TelItemCarrinhoRequest 
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Usuario = model.Usuario,
                    CodigoOrigem = model.CodigoOrigem, 
                    Contato = model.Contato,
                    Quantidade = (int)model.Quantidade,
                    PoliticaPreco = model.PoliticaPreco.GetValueOrDefault(),
                    ItemEstoque = itemEstoque
                };

                IncluirPecaCarrinho(novoTelItemCarrinhoRequest, pecParametro);
            }
            catch (Exception ex)
            {
                // Every failure, including the 412 errors raised while resolving the code, is
                // rethrown as one exception with httpCode 500 and the inner message appended.
                throw new BeltaroException($"Falha ao executar o método AtendimentoOficinaModulo.InclusaoRapida. {ex.Message}", ex.Message, httpCode: 500);
            }

            return $"Peça incluída com sucesso!";
        }

        /// <summary>
        /// Turns the quick-add code into one ITEM_ESTOQUE, with the search mode picking one WHERE
        /// clause. An empty code, an unknown mode, no match or more than one match each raise a 412
        /// exception.
        /// </summary>
        private int RetornarPecaInclusaoRapida(SelPecaPaiInclusaoRapidaNaSelecaoModel model)
        {
            string whereItemEstoqueOrigem = null;
            int? itemEstoqueOrigem = null;

            if (string.IsNullOrEmpty(model.Codigo))
            {
                throw new BeltaroException($"Código não informado.", statusCode: 412);
            }

            switch ((InclusaoRapidaSelPecaPaiTipoEnum)model.ProcurarPor)
            {
                // Codigo mode compares the internal item number. After ToInt, that number must be
                // above zero, otherwise the method throws before querying.
                case InclusaoRapidaSelPecaPaiTipoEnum.Codigo:
                    whereItemEstoqueOrigem = " and PIE.ITEM_ESTOQUE = :itemEstoque "; 
                    itemEstoqueOrigem = model.Codigo.ToInt();

                    if (itemEstoqueOrigem.GetValueOrDefault(0) <= 0)
                    {
                        throw new BeltaroException($"Código interno do produto não informado.", statusCode: 412);
                    }

                    break;

                case InclusaoRapidaSelPecaPaiTipoEnum.EAN: whereItemEstoqueOrigem = " and PIE.COD_EAN_GTIN = :CodEanGtin "; break;
                // EAN compares the code as typed, while Referencia compares it in upper case
                // against ITEM_ESTOQUE_PUB.
                case InclusaoRapidaSelPecaPaiTipoEnum.Referencia: whereItemEstoqueOrigem = " and PIE.ITEM_ESTOQUE_PUB = :ItemEstoquePub "; break;
            }

            if (string.IsNullOrEmpty(whereItemEstoqueOrigem))
            {
                throw new BeltaroException($"Procurar por não encontrado.", statusCode: 412);
            }

            // Only the empresa filter is fixed. The clause chosen above is appended, and all four
            // values are supplied as parameters, each clause referencing one of them.
            string sql = $@"Select PIE.ITEM_ESTOQUE 
                             from PEC_ITEM_ESTOQUE PIE
                            where PIE.EMPRESA = :Empresa ";

            sql += whereItemEstoqueOrigem;

            var itensEncontrados = DbContext.ObterListaScalar<int>(sql, new { 
                                            Empresa = model.Empresa,
                                            ItemEstoque = itemEstoqueOrigem,
                                            CodEanGtin = model.Codigo,
                                            ItemEstoquePub = model.Codigo.ToUpper()
                                         });

            if (!itensEncontrados.Any())
            {
                throw new BeltaroException($"Peça não encontrada.", statusCode: 412);
            }

            // A code that matches two or more items is rejected instead of choosing one.
            if (itensEncontrados.Count() > 1)
            {
                throw new BeltaroException($"Mais de uma peça encontrada pelo código informado.", statusCode: 412);
            }

            return itensEncontrados.First();
        }

        /// <summary>
        /// Unpaged form of the oficina parts query, used by RetornarItensAtendimento.
        /// </summary>
        public IList<OrcamentoPecaResult> ObterListaAtendimentoOficinaObterPecas(
            DadosAdicionaisOficinaPecas request)
            => DbContext.ObterLista<OrcamentoPecaResult>(SqlAtendimentoOficinaObterPecas(), request);
        /// <summary>
        /// Paged form of the same query, ordered by OPS.NRO_SOLICITACAO.
        /// </summary>
        public SQLPaginacaoResultado<OrcamentoPecaResult> AtendimentoOficinaObterPecas(
            SQLPaginacaoRequest<OficinaPecasFiltro, DadosAdicionaisOficinaPecas> request)
            => (new SQLPaginacao()).SQLPaginationExecute<OficinaPecasFiltro, DadosAdicionaisOficinaPecas, OrcamentoPecaResult>(request, SqlAtendimentoOficinaObterPecas(), true,"OPS.NRO_SOLICITACAO");
        /// <summary>
        /// Lists the parts requested in an oficina attendance with value, available stock and cost.
        /// ValTotal is unit price times quantity, minus discount and franchise discount, plus IPI,
        /// ICMS retido and FCP ST, minus PCC and IRRF discount. Those tax figures come from
        /// OFI_PECA_OS lines not fully returned. TotalValorCusto follows TEL_PARAMETRO.OPCAO_CUSTO
        /// with a fallback chain: 'R' tries recompra, then last purchase, then average, then sale
        /// value; 'U' starts at last purchase, and 'M' at average.
        /// </summary>
        private string SqlAtendimentoOficinaObterPecas()
        {
            // The available quantity uses the oficina formula, with null replaced by 0 and the
            // result cast to two decimals.
            var quantidadeDisponivelEstoque = " CAST ( COALESCE( " + FormulasGerais.FormulaDisponivelOficina + " , 0 ) as numeric (15,2) ) ";
            // For each line, CM computes CustoMedio as VAL_ESTOQUE / QTD_CONTABIL when both are
            // positive, else the unit price. CustoMedioComAcrescimo adds the transaction type's
            // percentages when valorização is 'M' and the fiscal operation is 1. Example: 1000 /
            // 50 = 20, a 10% surcharge gives 22, and if the 5% PIS/COFINS rate also applies the
            // result is 20 × 0.05 + 22 = 23. Each Total column multiplies its cost by quantity and
            // falls back to the sale value.
            return @"SELECT OPS.ITEM_ESTOQUE ItemEstoque
                                ,PIE.ITEM_ESTOQUE_PUB ItemEstoquePub
			                    ,coalesce( OPS.DESCRICAO, PIE.DES_ITEM_ESTOQUE ) DesItemEstoque
			                    ,GM.NOME_MARCA NomeMarca
			                    ,OPS.QUANTIDADE Quantidade
                                ,(COALESCE(OPS.VAL_UNITARIO, 0)) ValUnitario
                                ,(COALESCE(OPS.VAL_DESCONTO, 0)) ValDesconto
			                    ,((COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0))
	                                - COALESCE(OPS.VAL_DESCONTO,0)
	                                - coalesce(opo.ValDescontoFranquia,0)
	                                + coalesce(opo.ValIpi,0)
	                                + coalesce(opo.ValIcmsRetido,0)
	                                + coalesce(opo.ValFcpSt,0)
	                                - coalesce(opo.ValPcc,0)
	                                - coalesce(opo.ValDescontoIrrf,0)
	                                ) ValTotal,
	                            " + quantidadeDisponivelEstoque + @" QuantidadeDisponivelEstoque,
                                (case when TP.OPCAO_CUSTO = 'M'
                                        then case when COALESCE(CM.CustoMedio,0) > 0
                                                then COALESCE(CM.CustoMedio * OPS.QUANTIDADE,0)
                                                else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0)
                                            end
                                    when TP.OPCAO_CUSTO = 'U'
                                        then case when COALESCE(CM.CustoUltimaCompra,0) > 0
                                                then COALESCE(CM.CustoUltimaCompra * OPS.QUANTIDADE,0)
                                                else case when COALESCE(CM.CustoMedio,0) > 0
                                                        then COALESCE(CM.CustoMedio * OPS.QUANTIDADE,0)
                                                        else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0)
                                                    end
                                            end
                                    when TP.OPCAO_CUSTO = 'R'
                                        then case when COALESCE(CM.CustoRecompra,0) > 0
                                                then COALESCE(CM.CustoRecompra * OPS.QUANTIDADE,0)
                                                else case when COALESCE(CM.CustoUltimaCompra,0) > 0
                                                        then COALESCE(CM.CustoUltimaCompra * OPS.QUANTIDADE,0)
                                                        else case when COALESCE(CM.CustoMedio,0) > 0
                                                                then COALESCE(CM.CustoMedio * OPS.QUANTIDADE,0)
                                                                else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0)
                                                            end
                                                    end
                                            end
                                    else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0)
                                end) TotalValorCusto,
                                CM.CustoMedio,
                                CM.CustoMedioComAcrescimo,
                                CM.CustoRecompra,
                                CM.CustoUltimaCompra,
                                (case when COALESCE(CM.CustoMedio,0) > 0 then COALESCE(CM.CustoMedio * OPS.QUANTIDADE,0) else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0) end) TotalCustoMedio,
                                (case when COALESCE(CM.CustoMedioComAcrescimo,0) > 0 then COALESCE(CM.CustoMedioComAcrescimo * OPS.QUANTIDADE,0) else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0) end) TotalCustoMedioComAcrescimo,
                                (case when COALESCE(CM.CustoRecompra,0) > 0 then COALESCE(CM.CustoRecompra * OPS.QUANTIDADE,0) else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0) end) TotalCustoRecompra,
                                (case when COALESCE(CM.CustoUltimaCompra,0) > 0 then COALESCE(CM.CustoUltimaCompra * OPS.QUANTIDADE,0) else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0) end) TotalCustoUltimaCompra,
                                OPS.ITEM_ESTOQUE,
                                OPS.VAL_UNITARIO,
                                OPS.NRO_LANCAMENTO NroLancamento,
                                OPS.NRO_SOLICITACAO NroSolicitacao
                            FROM OFI_PECA_SOLICITADA OPS
                            LEFT JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPS.EMPRESA AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                            JOIN GER_MARCA GM ON (GM.MARCA = PIE.MARCA)
                            INNER JOIN OFI_SOLICITACAO OST ON (OST.EMPRESA = OPS.EMPRESA AND OST.REVENDA = OPS.REVENDA AND OST.CONTATO = OPS.CONTATO AND OST.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)
                            LEFT JOIN OFI_CESTA_TOPMOTIVE_PECAS OCTP ON (OCTP.EMPRESA = OPS.EMPRESA AND OCTP.REVENDA = OPS.REVENDA AND OCTP.CONTATO = OPS.CONTATO AND OCTP.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO AND OCTP.SITUACAO = '9')
                            LEFT JOIN OFI_MECANICO OM ON (OPS.EMPRESA = OM.EMPRESA AND OPS.REVENDA = OM.REVENDA AND OPS.MECANICO = OM.MECANICO)
                            LEFT JOIN (select PECAOS.EMPRESA,
                                            PECAOS.REVENDA,
                                            PECAOS.CONTATO,
                                            PECAOS.NRO_SOLICITACAO,
                                            PECAOS.ITEM_ESTOQUE,
                                            SUM(COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA,0)) as ValDescontoFranquia,
                                            SUM(COALESCE(PECAOS.VAL_DESCONTO_IRRF,0)) ValDescontoIrrf,
                                            SUM(COALESCE(PECAOS.VAL_CSLL,0) + COALESCE(PECAOS.VAL_PIS_ST,0) + COALESCE(PECAOS.VAL_COFINS_ST,0)) ValPcc,
                                            SUM(COALESCE(PECAOS.VAL_IPI,0)) ValIpi,
                                            SUM(COALESCE(PECAOS.VAL_ICMS_COMO_DESCONTO,0)) ValIcmsComoDesconto,
                                            SUM(COALESCE(PECAOS.VAL_FCP_ST,0)) ValFcpSt,
                                            SUM(COALESCE(PECAOS.VALOR_ICMS_RETIDO,0)) ValIcmsRetido
                                        FROM OFI_PECA_OS PECAOS
                                        WHERE PECAOS.QUANTIDADE > COALESCE(PECAOS.QTD_DEVOLVIDA,0)
                                        GROUP BY PECAOS.EMPRESA,
                                                PECAOS.REVENDA,
                                                PECAOS.CONTATO,
                                                PECAOS.NRO_SOLICITACAO,
                                                PECAOS.ITEM_ESTOQUE
                                    ) opo on (opo.EMPRESA = OST.EMPRESA and opo.REVENDA = OST.REVENDA and opo.CONTATO = OST.CONTATO AND opo.NRO_SOLICITACAO = OST.NRO_SOLICITACAO and opo.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                            inner join TEL_PARAMETRO TP on (TP.EMPRESA = OPS.EMPRESA and TP.REVENDA = OPS.REVENDA)
                            inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = OPS.EMPRESA and PIR.REVENDA = OPS.REVENDA and PIR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                            inner join (select OPS.EMPRESA,
				                            OPS.REVENDA,
				                            OPS.CONTATO,
				                            OPS.NRO_SOLICITACAO,
				                            OPS.NRO_LANCAMENTO,
				                            OPS.ITEM_ESTOQUE,
				                            CC.TIPO_TRANSACAO,
				                            FTT.VALORIZACAO,
 		 	                            FTT.PCT_ACRESC_CUSTO_MED,
				                            FTT.APLICA_PCT_ACRESC_CUSTOMED,
				                            FTT.TIPO,
				                            FTT.PCT_ACRE_CUSMED_PISCOF,
				                            FTT.APLICA_ACRESC_CUSTMED_PISCOF,
				                            FTT.CALCULA_PIS_COFINS,
				                            PIE.CODIGO_TRIBUTACAO_E,
				                            GCTE.OPERACAO_FISCAL OPERACAO_FISCAL_E,
				                            PIE.CODIGO_TRIBUTACAO_S,
				                            GCTS.OPERACAO_FISCAL OPERACAO_FISCAL_S,
				                            PIE.BASE_COFINS,
				                            PIR.VAL_ESTOQUE,
				                            PIR.QTD_CONTABIL,
                                            PIR.CUS_ULT_COMPRA CustoUltimaCompra,
				                            PIE.PRECO_CUSTO CustoRecompra,
				                            case when COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 then COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) else OPS.VAL_UNITARIO end CustoMedio,
				                            case when FTT.VALORIZACAO = 'M' and COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 
				                                then case when FTT.APLICA_PCT_ACRESC_CUSTOMED = 'S' and COALESCE(FTT.PCT_ACRESC_CUSTO_MED,0) > 0
				                                        then case when FTT.TIPO = 'S'
				                                                then case when GCTS.OPERACAO_FISCAL = 1
				                                                        then case when FTT.APLICA_ACRESC_CUSTMED_PISCOF = 'S' and FTT.CALCULA_PIS_COFINS = 'S' and PIE.BASE_COFINS > 0 and FTT.PCT_ACRE_CUSMED_PISCOF > 0
				                                                                then (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (FTT.PCT_ACRE_CUSMED_PISCOF / 100)) + (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
				                                                                else (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
				                                                            end
				                                                        else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)
				                                                    end
				                                                else case when GCTE.OPERACAO_FISCAL = 1
				                                                        then case when FTT.APLICA_ACRESC_CUSTMED_PISCOF = 'S' and FTT.CALCULA_PIS_COFINS = 'S' and PIE.BASE_COFINS > 0 and FTT.PCT_ACRE_CUSMED_PISCOF > 0
				                                                                then (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (FTT.PCT_ACRE_CUSMED_PISCOF / 100)) + (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
				                                                                else (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
				                                                            end
				                                                        else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)
				                                                    end
				                                            end
				                                        else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)
				                                    end
				                                else case when COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 then COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) else OPS.VAL_UNITARIO end
				                            end CustoMedioComAcrescimo
				                        FROM OFI_PECA_SOLICITADA OPS
				                        inner join CAC_CONTATO CC on (CC.EMPRESA = OPS.EMPRESA and CC.REVENDA = OPS.REVENDA and CC.CONTATO = OPS.CONTATO)
				                        left join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = CC.TIPO_TRANSACAO)
				                        inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPS.EMPRESA and PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
				                        inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = OPS.EMPRESA and PIR.REVENDA = OPS.REVENDA and PIR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
				                        left join GER_CODIGO_TRIBUTACAO GCTE on (GCTE.EMPRESA = PIE.EMPRESA and GCTE.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_E)
				                        left join GER_CODIGO_TRIBUTACAO GCTS on (GCTS.EMPRESA = PIE.EMPRESA and GCTS.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_S)
			                        ) CM on (CM.EMPRESA = OPS.EMPRESA and CM.REVENDA = OPS.REVENDA and CM.CONTATO = OPS.CONTATO  and CM.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE and CM.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO and CM.NRO_LANCAMENTO = OPS.NRO_LANCAMENTO)
                            WHERE OPS.EMPRESA = :Empresa 
                            AND OPS.REVENDA = :Revenda 
                            AND OPS.CONTATO = :Contato ";
        }

        /// <summary>
        /// Unpaged form of the oficina services query, used by RetornarItensAtendimento.
        /// </summary>
        public IList<OrcamentoServicoResult> ObterListaAtendimentoOficinaObterServicos(
            DadosAdicionaisOficinaServicos request)
            => DbContext.ObterLista<OrcamentoServicoResult>(SqlAtendimentoOficinaObterServicos(), request);
        /// <summary>
        /// Paged form of the same query, ordered by OSS.DESCRICAO.
        /// </summary>
        public SQLPaginacaoResultado<OrcamentoServicoResult> AtendimentoOficinaObterServicos(
            SQLPaginacaoRequest<OficinaServicosFiltro, DadosAdicionaisOficinaServicos> request)
            => (new SQLPaginacao()).SQLPaginationExecute<OficinaServicosFiltro, DadosAdicionaisOficinaServicos, OrcamentoServicoResult>(request, SqlAtendimentoOficinaObterServicos(), true,"OSS.DESCRICAO");
        /// <summary>
        /// Lists the requested services of an oficina attendance. ValTotal is unit value times
        /// quantity, minus discount and franchise discount, minus the retained PCC, ISS, INSS and
        /// IRRF summed from OFI_SERVICO_OS. Example: 100 × 2 = 200, less a discount of 20 and
        /// retentions of 15, gives 165.
        /// </summary>
        private string SqlAtendimentoOficinaObterServicos()
        {
            return @"SELECT OS.MAODEOBRA MaoDeObra,
	                            OSS.DESCRICAO Descricao,
	                            OSS.NRO_SOLICITACAO NroSolicitacao,
	                            OSS.NRO_LANCAMENTO NroLancamento,
	                            OSS.QUANTIDADE Quantidade,
	                            ((OSS.VAL_UNITARIO * OSS.QUANTIDADE)
                                     - OSS.VAL_DESCONTO
                                     - coalesce(oso.ValDescontoFranquia,0)
                                     + ((coalesce(oso.ValPcc,0) + coalesce(oso.ValIssRetido,0) + coalesce(oso.ValInssRetido,0) + coalesce(oso.ValDescontoIrrf,0)) * -1)
                                      ) ValTotal
                              FROM OFI_SERVICO_SOLICITADO OSS
                             INNER JOIN OFI_SOLICITACAO OST ON (OST.EMPRESA = OSS.EMPRESA
                                                            AND OST.REVENDA = OSS.REVENDA 
                                                            AND OST.CONTATO = OSS.CONTATO 
                                                            AND OST.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO)
                             inner join OFI_PARAMETRO OP on (OP.EMPRESA = OSS.EMPRESA and OP.REVENDA = OSS.REVENDA)
                              LEFT JOIN OFI_SERVICO OS ON (OS.EMPRESA = OSS.EMPRESA AND OS.SERVICO = OSS.SERVICO)
                              LEFT JOIN (select oso.EMPRESA,
	                                            oso.REVENDA,
	                                            oso.CONTATO,
	                                            oso.NRO_SOLICITACAO,
	                                            oso.SERVICO,
	                                            SUM(coalesce(oso.VAL_DESCONTO_FRANQUIA,0)) as ValDescontoFranquia,
	                                            SUM(coalesce(oso.VAL_DESCONTO_IRRF,0)) as ValDescontoIrrf,
	                                            SUM(coalesce(oso.VAL_CSLL,0) + coalesce(oso.VAL_PIS_ST,0) + coalesce(oso.VAL_COFINS_ST,0)) as ValPcc,
	                                            SUM(coalesce(oso.VAL_ISS_RETIDO,0)) as ValIssRetido,
	                                            SUM(coalesce(oso.VAL_INSS_RETIDO,0)) as ValInssRetido
	                                       FROM OFI_SERVICO_OS oso
	                                      GROUP BY oso.EMPRESA,
	                                               oso.REVENDA,
	                                               oso.CONTATO,
	                                               oso.NRO_SOLICITACAO,
	                                               oso.SERVICO
                                        ) oso on (oso.EMPRESA = OST.EMPRESA and oso.REVENDA = OST.REVENDA and oso.CONTATO = OST.CONTATO AND oso.NRO_SOLICITACAO = OST.NRO_SOLICITACAO and oso.SERVICO = OSS.SERVICO)
                                  WHERE OSS.EMPRESA = :Empresa 
                                    AND OSS.REVENDA = :Revenda 
                                    AND OSS.CONTATO = :Contato ";
        }

        /// <summary>
        /// Unpaged form of the open balcão parts query, used by RetornarItensAtendimento when the
        /// attendance is not closed.
        /// </summary>
        public IList<OrcamentoPecaResult> ObterListaAtendimentoBalcaoObterPecas(
            DadosAdicionaisBalcaoPecas request)
            => DbContext.ObterLista<OrcamentoPecaResult>(SqlAtendimentoBalcaoObterPecas(), request);
        /// <summary>
        /// Overwrites whatever order the caller sent with description order: PPB.DESCRICAO, then
        /// CM.DES_ITEM_ESTOQUE.
        /// </summary>
        public SQLPaginacaoResultado<OrcamentoPecaResult> AtendimentoBalcaoObterPecas(
            SQLPaginacaoRequest<BalcaoPecasFiltro, DadosAdicionaisBalcaoPecas> request)
        {
            request.Ordenar = new SQLPaginacaoRequestOrdenar
            {
                Coluna = "PPB.DESCRICAO, CM.DES_ITEM_ESTOQUE"
            };

            return (new SQLPaginacao()).SQLPaginationExecute<BalcaoPecasFiltro, DadosAdicionaisBalcaoPecas, OrcamentoPecaResult>(request, SqlAtendimentoBalcaoObterPecas(), true);
        }
        /// <summary>
        /// Lists a contact's open balcão parts. ValTotal per line is VAL_TOTAL plus IPI, minus PCC,
        /// the PIS and COFINS retentions and the IRRF discount. ICMS retido and FCP ST are added to
        /// every line whenever any line of the same attendance has SOMA_ICMS_RETIDO 'S'. The
        /// description falls back from the line text to CM and then to the item, and the brand
        /// falls back from CM to the item's MARCA code.
        /// </summary>
        private string SqlAtendimentoBalcaoObterPecas()
        {
            var quantidadeDisponivelEstoque = " CAST ( COALESCE( " + FormulasGerais.FormulaDisponivelBalcao + " , 0 ) as numeric (15,2) ) ";
            return @" SELECT PPB.ITEM_ESTOQUE ItemEstoque,
                                PPB.ORDEM,
                                PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
				                coalesce( PPB.DESCRICAO, coalesce(CM.DES_ITEM_ESTOQUE,PIE.DES_ITEM_ESTOQUE)) DesItemEstoque,
				                coalesce(CM.NOME_MARCA, PIE.MARCA) NomeMarca,
				                PPB.QUANTIDADE Quantidade,
             	                (COALESCE(PPB.VAL_TOTAL,0))
                                    + (COALESCE(PPB.VAL_IPI,0))
                                    - ((COALESCE(PPB.VAL_PIS_ST,0))
                                    + (COALESCE(PPB.VAL_COFINS_ST,0))
                                    + (COALESCE(PPB.VAL_CSLL,0))
                                    ) -- valPCC
                                    - (COALESCE(PPB.VAL_RETENCAO_PIS,0) + COALESCE(PPB.VAL_RETENCAO_COFINS,0))
                                    - (COALESCE(PPB.VAL_DESCONTO_IRRF,0))
                                    + case when (SELECT COUNT(0) FROM PEC_PECA_BALCAO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ATENDE_BALCAO = :Contato AND SOMA_ICMS_RETIDO = 'S') > 0
                                        then (COALESCE(PPB.VALOR_ICMS_RETIDO,0)) + (COALESCE(PPB.VAL_FCP_ST,0))
                                        else 0
                                    end ValTotal, -- sql total de peças balcão, regra retirada do RetornaValorRentabilidadeETotal (AtendimentoBalcaoModulo), não considera valores de NF de devolução.
                                    " + quantidadeDisponivelEstoque + @" QuantidadeDisponivelEstoque
                                FROM PEC_PECA_BALCAO PPB
                               inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PPB.EMPRESA and PIE.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)
                                left join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = PPB.EMPRESA and PIR.REVENDA = PPB.REVENDA and PIR.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)
                                left join (select PPB.EMPRESA,
							                        PPB.REVENDA,
							                        PPB.ATENDE_BALCAO,
							                        PPB.ORDEM,
							                        PPB.ITEM_ESTOQUE,
							                        PIE.ITEM_ESTOQUE_PUB,
							                        PIE.DES_ITEM_ESTOQUE,
							                        GM.NOME_MARCA,
							                        CC.TIPO_TRANSACAO,
							                        FTT.VALORIZACAO,
							                        FTT.PCT_ACRESC_CUSTO_MED,
							                        FTT.APLICA_PCT_ACRESC_CUSTOMED,
							                        FTT.TIPO,
							                        FTT.PCT_ACRE_CUSMED_PISCOF,
							                        FTT.APLICA_ACRESC_CUSTMED_PISCOF,
							                        FTT.CALCULA_PIS_COFINS,
							                        PIE.CODIGO_TRIBUTACAO_E,
							                        GCTE.OPERACAO_FISCAL OPERACAO_FISCAL_E,
							                        PIE.CODIGO_TRIBUTACAO_S,
							                        GCTS.OPERACAO_FISCAL OPERACAO_FISCAL_S,
							                        PIE.BASE_COFINS,
							                        PIR.VAL_ESTOQUE,
							                        PIR.QTD_CONTABIL,
                                                    PIR.CUS_ULT_COMPRA CustoUltimaCompra,
							                        PIE.PRECO_CUSTO CustoRecompra,
							                        case when COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 then COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) else PPB.VAL_UNITARIO end CustoMedio,
							                        case when FTT.VALORIZACAO = 'M' and COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 
							                            then case when FTT.APLICA_PCT_ACRESC_CUSTOMED = 'S' and COALESCE(FTT.PCT_ACRESC_CUSTO_MED,0) > 0
							                                    then case when FTT.TIPO = 'S'
							                                            then case when GCTS.OPERACAO_FISCAL = 1
							                                                    then case when FTT.APLICA_ACRESC_CUSTMED_PISCOF = 'S' and FTT.CALCULA_PIS_COFINS = 'S' and PIE.BASE_COFINS > 0 and FTT.PCT_ACRE_CUSMED_PISCOF > 0
							                                                            then (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (FTT.PCT_ACRE_CUSMED_PISCOF / 100)) + (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
							                                                            else (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
							                                                        end
							                                                    else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)
							                                                end
							                                            else case when GCTE.OPERACAO_FISCAL = 1
							                                                    then case when FTT.APLICA_ACRESC_CUSTMED_PISCOF = 'S' and FTT.CALCULA_PIS_COFINS = 'S' and PIE.BASE_COFINS > 0 and FTT.PCT_ACRE_CUSMED_PISCOF > 0
							                                                            then (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (FTT.PCT_ACRE_CUSMED_PISCOF / 100)) + (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
							                                                            else (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
							                                                        end
							                                                    else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)
							                                                end
							                                        end
							                                    else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)
							                                end
							                            else case when COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 then COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) else PPB.VAL_UNITARIO end
							                        end CustoMedioComAcrescimo
							                    FROM PEC_PECA_BALCAO PPB
							                    inner join CAC_CONTATO CC on (CC.EMPRESA = PPB.EMPRESA and CC.REVENDA = PPB.REVENDA and CC.CONTATO = PPB.ATENDE_BALCAO)
							                    left join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = CC.TIPO_TRANSACAO)
							                    inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PPB.EMPRESA and PIE.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)
							                    JOIN GER_MARCA GM ON (GM.MARCA = PIE.MARCA)
							                    inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = PPB.EMPRESA and PIR.REVENDA = PPB.REVENDA and PIR.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)
							                    left join GER_CODIGO_TRIBUTACAO GCTE on (GCTE.EMPRESA = PIE.EMPRESA and GCTE.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_E)
							                    left join GER_CODIGO_TRIBUTACAO GCTS on (GCTS.EMPRESA = PIE.EMPRESA and GCTS.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_S)
  						                    ) CM on (CM.EMPRESA = PPB.EMPRESA and CM.REVENDA = PPB.REVENDA and CM.ATENDE_BALCAO = PPB.ATENDE_BALCAO and CM.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE and CM.ORDEM = PPB.ORDEM)
                                WHERE PPB.EMPRESA = :Empresa
                                    AND PPB.REVENDA = :Revenda
                                    AND PPB.ATENDE_BALCAO = :Contato ";
        }

        /// <summary>
        /// Unpaged form of the closed balcão parts query, used by RetornarItensAtendimento when
        /// Situacao is 9.
        /// </summary>
        public IList<OrcamentoPecaResult> ObterListaAtendimentoBalcaoObterPecasEncerrado(
            DadosAdicionaisBalcaoPecas request)
            => DbContext.ObterLista<OrcamentoPecaResult>(SqlAtendimentoBalcaoObterPecasEncerrado(), request);
        /// <summary>
        /// Closed balcão parts come from invoice lines, so the list is ordered by the item
        /// description PIE.DES_ITEM_ESTOQUE.
        /// </summary>
        public SQLPaginacaoResultado<OrcamentoPecaResult> AtendimentoBalcaoObterPecasEncerrado(
            SQLPaginacaoRequest<BalcaoPecasFiltro, DadosAdicionaisBalcaoPecas> request, DbTransaction Transaction = null)
        {
            request.Ordenar = new SQLPaginacaoRequestOrdenar
            {
                Coluna = "PIE.DES_ITEM_ESTOQUE"
            };

            return (new SQLPaginacao()).SQLPaginationExecute<BalcaoPecasFiltro, DadosAdicionaisBalcaoPecas, OrcamentoPecaResult>(request, SqlAtendimentoBalcaoObterPecasEncerrado(), true);
        }
        /// <summary>
        /// Reads the parts of finalised ('F') outbound ('S') invoices issued to the contact.
        /// ValTotal is VAL_TOTAL_NOTA_ITEM plus IPI, VAL_FRETE, VAL_EMBALAGEM, VAL_SEGURO,
        /// VAL_ENCARGOS_FINANCEIROS, ICMS retido and FCP ST. It then subtracts PIS and COFINS
        /// substitution, CSLL, the retentions and the IRRF discount. NomeMarca here takes GM.MARCA.
        /// </summary>
        private string SqlAtendimentoBalcaoObterPecasEncerrado()
        {
            var quantidadeDisponivelEstoque = " CAST ( COALESCE( " + FormulasGerais.FormulaDisponivelBalcao + " , 0 ) as numeric (15,2) ) ";
            return @" SELECT FMI.ITEM_ESTOQUE ItemEstoque,
                                        PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
              		                    PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                        GM.MARCA NomeMarca,
                                        FMI.QUANTIDADE Quantidade,
                                        COALESCE(FMI.VAL_TOTAL_NOTA_ITEM,0)
                                    + COALESCE(FMI.VAL_IPI,0)
                                    - COALESCE(FMI.VAL_PIS_SUBTRIBUTARIA,0)
                                    - COALESCE(FMI.VAL_COFINS_SUBST_TRIBUTARIA,0)
                                    - COALESCE(FMI.VAL_CSLL,0)
                                    + COALESCE(FMI.VAL_FRETE,0)
                                    + COALESCE(FMI.VAL_EMBALAGEM,0)
                                    + COALESCE(FMI.VAL_SEGURO,0)
                                    + COALESCE(FMI.VAL_ENCARGOS_FINANCEIROS,0)
                                    - COALESCE(FMI.VAL_RETENCAO_PIS,0)
                                    - COALESCE(FMI.VAL_RETENCAO_COFINS,0)
                                    - COALESCE(FMI.VAL_DESCONTO_IRRF,0)
                                    + COALESCE(FMI.VAL_ICMS_RETIDO,0)
                                    + COALESCE(FMI.VAL_FCP_ST,0) ValTotal,
                                        " + quantidadeDisponivelEstoque + @" QuantidadeDisponivelEstoque
                                FROM FAT_MOVIMENTO_ITEM FMI
                                inner join FAT_MOVIMENTO_CAPA FMC on (FMC.EMPRESA = FMI.EMPRESA 
                                                                    and FMC.REVENDA = FMI.REVENDA
                                                                    and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                                    and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                                    and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                                    and FMC.CONTADOR = FMI.CONTADOR)
                                inner join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                                inner join PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = FMI.EMPRESA AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
                                inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = FMI.EMPRESA and PIR.REVENDA = FMI.REVENDA and PIR.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
                                inner join GER_MARCA GM on (GM.MARCA = PIE.MARCA)
                                WHERE FMC.EMPRESA = :Empresa
                                    AND FMC.REVENDA = :Revenda   
                                    AND FMC.CONTATO = :Contato
                                    and FMC.STATUS = 'F'
                                    and FTT.TIPO = 'S' ";
        }

        /// <summary>
        /// Collects what the payment screen needs: quote number, OS service type, payment list and
        /// attendance totals. A null attendance returns an empty result. Origin 32, the value
        /// IncluirPecaCarrinho derives for 'P' attendances, uses the balcão payment list and balcão
        /// parts. Every other origin uses the FormasPagamentoModulo list and adds oficina parts and
        /// services. The Calcular methods add into ValorTotal and LucroTotal, so the two oficina
        /// calls accumulate.
        /// </summary>
        public InformacoesPagamentoResult ObterCondicoesPagamento(DadosIdentificacaoAtendimentoModel atendimento) 
        {
            var result = new InformacoesPagamentoResult();
            if(atendimento is not null)
            {
                result.NroOrcamento = DbContext.ExecuteScalar<long>(
                    "SELECT NRO_ORCAMENTO FROM OFI_ORCAMENTO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato",
                    new { atendimento.Empresa, atendimento.Revenda, atendimento.Contato });

                result.TipoServicoOS = ObterTipoServicoOs(atendimento.Empresa, atendimento.Revenda, atendimento.Contato);

                if (atendimento.CodigoOrigem == 32)
                {
                    result.ListaPagamentos = new AtendimentoBalcaoModulo().ListaPagamentos(atendimento)?.ListaPagamentos;
                    result = CalcularValoresBalcaoPecas(atendimento, result);
                }
                else
                {
                    result.ListaPagamentos = new FormasPagamentoModulo().ListaPagamentos(atendimento)?.ListaPagamentos;
                    result = CalcularValoresOficinaPecas(atendimento, result);
                    result = CalcularValoresOficinaServicos(atendimento, result);
                }
            }            

            return result;
        }

        /// <summary>
        /// Reads the service type of solicitation 1 for the contact. With no row or a null column,
        /// the nullable scalar falls back to 'E'.
        /// </summary>
        private char ObterTipoServicoOs(int empresa, int revenda, long contato)
            => DbContext.ExecuteScalar<char?>(
                @"select TIPO_SERVICO_OS from OFI_SOLICITACAO where EMPRESA =:empresa and REVENDA = :revenda and CONTATO = :contato and NRO_SOLICITACAO = 1 ",
                new { empresa, revenda, contato}) ?? 'E';

        /// <summary>
        /// Counts the attendance's balcão lines flagged SOMA_ICMS_RETIDO 'S'. A count above zero
        /// adds ICMS retido and FCP ST to the balcão total.
        /// </summary>
        private int PossuiPecaSomaIcmsRetido(DadosIdentificacaoAtendimentoModel atendimento)
            => DbContext.ExecuteScalar<int>("SELECT COUNT(0) FROM PEC_PECA_BALCAO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ATENDE_BALCAO = :Contato AND SOMA_ICMS_RETIDO = 'S'", new { atendimento.Empresa, atendimento.Revenda, atendimento.Contato });

        /// <summary>
        /// Totals an open balcão attendance in one row. The ICMS flag is counted first in C#, and
        /// its number is placed into the SQL text, so the CASE compares a literal. CustoTotal
        /// follows OPCAO_CUSTO like the oficina query, but falls back to the line's VAL_TOTAL.
        /// Grouping by ATENDE_BALCAO gives one row for the contact; no lines means no row, which
        /// the null check handles.
        /// </summary>
        private InformacoesPagamentoResult CalcularValoresBalcaoPecas(DadosIdentificacaoAtendimentoModel atendimento, InformacoesPagamentoResult infoPagamento)
        {
            var sql =  $@" SELECT SUM(COALESCE(PPB.VAL_TOTAL,0))
                              + SUM(COALESCE(PPB.VAL_IPI,0))
                              - SUM((COALESCE(PPB.VAL_PIS_ST,0))
                                  + (COALESCE(PPB.VAL_COFINS_ST,0))
                                  + (COALESCE(PPB.VAL_CSLL,0))
                                ) -- valPCC
                              - SUM(COALESCE(PPB.VAL_RETENCAO_PIS,0) + COALESCE(PPB.VAL_RETENCAO_COFINS,0))
                              - SUM(COALESCE(PPB.VAL_DESCONTO_IRRF,0))
                              + case when {PossuiPecaSomaIcmsRetido(atendimento)} > 0
                                   then SUM(COALESCE(PPB.VALOR_ICMS_RETIDO,0) + COALESCE(PPB.VAL_FCP_ST,0))
                                   else 0
                                end ValorTotal, -- sql total de peças balcão, regra retirada do RetornaValorRentabilidadeETotal (AtendimentoBalcaoModulo), não considera valores de NF de devolução.
                              SUM(case when TP.OPCAO_CUSTO = 'M'
                                     then case when COALESCE(CM.CustoMedio,0) > 0
                                             then COALESCE(CM.CustoMedio * PPB.QUANTIDADE,0)
                                             else PPB.VAL_TOTAL
                                          end
                                   when TP.OPCAO_CUSTO = 'U'
                                     then case when COALESCE(CM.CustoUltimaCompra,0) > 0
                                             then COALESCE(CM.CustoUltimaCompra * PPB.QUANTIDADE,0)
                                             else case when COALESCE(CM.CustoMedio,0) > 0
                                                     then COALESCE(CM.CustoMedio * PPB.QUANTIDADE,0)
                                                     else PPB.VAL_TOTAL
                                                  end
                                          end
                                   when TP.OPCAO_CUSTO = 'R'
                                     then case when COALESCE(CM.CustoRecompra,0) > 0
                                             then COALESCE(CM.CustoRecompra * PPB.QUANTIDADE,0)
                                             else case when COALESCE(CM.CustoUltimaCompra,0) > 0
                                                     then COALESCE(CM.CustoUltimaCompra * PPB.QUANTIDADE,0)
                                                     else case when COALESCE(CM.CustoMedio,0) > 0
                                                             then COALESCE(CM.CustoMedio * PPB.QUANTIDADE,0)
                                                             else PPB.VAL_TOTAL
                                                          end
                                                  end
                                          end
                                   else PPB.VAL_TOTAL
                              end) CustoTotal
                            FROM PEC_PECA_BALCAO PPB
                            inner join TEL_PARAMETRO TP on (TP.EMPRESA = PPB.EMPRESA and TP.REVENDA = PPB.REVENDA)
                            inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = PPB.EMPRESA and PIR.REVENDA = PPB.REVENDA and PIR.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)
                            inner join (select PPB.EMPRESA,
			                               PPB.REVENDA,
			                               PPB.ATENDE_BALCAO,
			                               PPB.ORDEM,
			                               PPB.ITEM_ESTOQUE,
			                               CC.TIPO_TRANSACAO,
			                               FTT.VALORIZACAO,
			                               FTT.PCT_ACRESC_CUSTO_MED,
			                               FTT.APLICA_PCT_ACRESC_CUSTOMED,
			                               FTT.TIPO,
			                               FTT.PCT_ACRE_CUSMED_PISCOF,
			                               FTT.APLICA_ACRESC_CUSTMED_PISCOF,
			                               FTT.CALCULA_PIS_COFINS,
			                               PIE.CODIGO_TRIBUTACAO_E,
			                               GCTE.OPERACAO_FISCAL OPERACAO_FISCAL_E,
			                               PIE.CODIGO_TRIBUTACAO_S,
			                               GCTS.OPERACAO_FISCAL OPERACAO_FISCAL_S,
			                               PIE.BASE_COFINS,
			                               PIR.VAL_ESTOQUE,
			                               PIR.QTD_CONTABIL,
                                               PIR.CUS_ULT_COMPRA CustoUltimaCompra,
			                               PIE.PRECO_CUSTO CustoRecompra,
 			                               case when COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 then COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) else PPB.VAL_UNITARIO end CustoMedio,
			                               case when FTT.VALORIZACAO = 'M' and COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 
			                                  then case when FTT.APLICA_PCT_ACRESC_CUSTOMED = 'S' and COALESCE(FTT.PCT_ACRESC_CUSTO_MED,0) > 0
			                                          then case when FTT.TIPO = 'S'
			                                                  then case when GCTS.OPERACAO_FISCAL = 1
			                                                          then case when FTT.APLICA_ACRESC_CUSTMED_PISCOF = 'S' and FTT.CALCULA_PIS_COFINS = 'S' and PIE.BASE_COFINS > 0 and FTT.PCT_ACRE_CUSMED_PISCOF > 0
			                                                                  then (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (FTT.PCT_ACRE_CUSMED_PISCOF / 100)) + (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
			                                                                  else (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
			                                                               end
			                                                          else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)
			                                                       end
			                                                  else case when GCTE.OPERACAO_FISCAL = 1
			                                                          then case when FTT.APLICA_ACRESC_CUSTMED_PISCOF = 'S' and FTT.CALCULA_PIS_COFINS = 'S' and PIE.BASE_COFINS > 0 and FTT.PCT_ACRE_CUSMED_PISCOF > 0
			                                                                  then (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (FTT.PCT_ACRE_CUSMED_PISCOF / 100)) + (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
			                                                                  else (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
			                                                               end
			                                                          else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)
			                                                       end
			                                               end
			                                          else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)
			                                       end
			                                  else case when COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 then COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) else PPB.VAL_UNITARIO end
			                               end CustoMedioComAcrescimo
			                          FROM PEC_PECA_BALCAO PPB
			                          inner join CAC_CONTATO CC on (CC.EMPRESA = PPB.EMPRESA and CC.REVENDA = PPB.REVENDA and CC.CONTATO = PPB.ATENDE_BALCAO)
			                          left join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = CC.TIPO_TRANSACAO)
			                          inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PPB.EMPRESA and PIE.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)
			                          inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = PPB.EMPRESA and PIR.REVENDA = PPB.REVENDA and PIR.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)
			                          left join GER_CODIGO_TRIBUTACAO GCTE on (GCTE.EMPRESA = PIE.EMPRESA and GCTE.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_E)
			                          left join GER_CODIGO_TRIBUTACAO GCTS on (GCTS.EMPRESA = PIE.EMPRESA and GCTS.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_S)
			                         ) CM on (CM.EMPRESA = PPB.EMPRESA and CM.REVENDA = PPB.REVENDA and CM.ATENDE_BALCAO = PPB.ATENDE_BALCAO and CM.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE and CM.ORDEM = PPB.ORDEM)
                            WHERE PPB.EMPRESA = :Empresa
                                AND PPB.REVENDA = :Revenda
                                AND PPB.ATENDE_BALCAO = :Contato 
                            GROUP BY PPB.ATENDE_BALCAO";

            // InformacoesPagamentoQuery receives the ValorTotal and CustoTotal columns, and
            // LucroTotal is read from it. Both values are added to what infoPagamento already
            // holds.
            var calculaPecasBalcao = DbContext.Obter<InformacoesPagamentoQuery>(sql, 
                new { atendimento.Empresa, atendimento.Revenda, atendimento.Contato });

            if(calculaPecasBalcao is not null)
            {
                infoPagamento.ValorTotal += calculaPecasBalcao.ValorTotal;
                infoPagamento.LucroTotal += calculaPecasBalcao.LucroTotal;
            }

            return infoPagamento;
        }

        /// <summary>
        /// Totals an oficina attendance's parts with the same value and cost rules as
        /// SqlAtendimentoOficinaObterPecas. Without GROUP BY, the aggregate returns one row even
        /// when there are no parts. CustoTotal is coalesced to 0, and both totals are cast to two
        /// decimals.
        /// </summary>
        private InformacoesPagamentoResult CalcularValoresOficinaPecas(DadosIdentificacaoAtendimentoModel atendimento, InformacoesPagamentoResult infoPagamento)
        {
            var sql = @"SELECT CAST(
                        SUM(
                            (COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0))
	                     - COALESCE(OPS.VAL_DESCONTO,0)
	                     - coalesce(opo.ValDescontoFranquia,0)
	                     + coalesce(opo.ValIpi,0)
	                     + coalesce(opo.ValIcmsRetido,0)
	                     + coalesce(opo.ValFcpSt,0)
	                     - coalesce(opo.ValPcc,0)
	                     - coalesce(opo.ValDescontoIrrf,0)
	                     ) AS NUMERIC(17,2)
	                     ) ValorTotal,
                   CAST ( COALESCE( 
                       SUM(case when TP.OPCAO_CUSTO = 'M'
                              then case when COALESCE(CM.CustoMedio,0) > 0
                                      then COALESCE(CM.CustoMedio * OPS.QUANTIDADE,0)
                                      else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0)
                                   end
                            when TP.OPCAO_CUSTO = 'U'
                              then case when COALESCE(CM.CustoUltimaCompra,0) > 0
                                      then COALESCE(CM.CustoUltimaCompra * OPS.QUANTIDADE,0)
                                      else case when COALESCE(CM.CustoMedio,0) > 0
                                              then COALESCE(CM.CustoMedio * OPS.QUANTIDADE,0)
                                              else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0)
                                           end
                                   end
                            when TP.OPCAO_CUSTO = 'R'
                              then case when COALESCE(CM.CustoRecompra,0) > 0
                                      then COALESCE(CM.CustoRecompra * OPS.QUANTIDADE,0)
                                      else case when COALESCE(CM.CustoUltimaCompra,0) > 0
                                              then COALESCE(CM.CustoUltimaCompra * OPS.QUANTIDADE,0)
                                              else case when COALESCE(CM.CustoMedio,0) > 0
                                                      then COALESCE(CM.CustoMedio * OPS.QUANTIDADE,0)
                                                      else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0)
                                                   end
                                           end
                                   end
                            else COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0)
                       end) , 0 ) as numeric (15,2) ) CustoTotal
                  FROM OFI_PECA_SOLICITADA OPS
                  LEFT JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPS.EMPRESA AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                 INNER JOIN OFI_SOLICITACAO OST ON (OST.EMPRESA = OPS.EMPRESA AND OST.REVENDA = OPS.REVENDA AND OST.CONTATO = OPS.CONTATO AND OST.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)
                  LEFT JOIN OFI_CESTA_TOPMOTIVE_PECAS OCTP ON (OCTP.EMPRESA = OPS.EMPRESA AND OCTP.REVENDA = OPS.REVENDA AND OCTP.CONTATO = OPS.CONTATO AND OCTP.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO AND OCTP.SITUACAO = '9')
                  LEFT JOIN OFI_MECANICO OM ON (OPS.EMPRESA = OM.EMPRESA AND OPS.REVENDA = OM.REVENDA AND OPS.MECANICO = OM.MECANICO)
                  LEFT JOIN (select PECAOS.EMPRESA,
                                    PECAOS.REVENDA,
                                    PECAOS.CONTATO,
                                    PECAOS.NRO_SOLICITACAO,
                                    PECAOS.ITEM_ESTOQUE,
                                    SUM(COALESCE(PECAOS.VAL_DESCONTO_FRANQUIA,0)) as ValDescontoFranquia,
                                    SUM(COALESCE(PECAOS.VAL_DESCONTO_IRRF,0)) ValDescontoIrrf,
                                    SUM(COALESCE(PECAOS.VAL_CSLL,0) + COALESCE(PECAOS.VAL_PIS_ST,0) + COALESCE(PECAOS.VAL_COFINS_ST,0)) ValPcc,
                                    SUM(COALESCE(PECAOS.VAL_IPI,0)) ValIpi,
                                    SUM(COALESCE(PECAOS.VAL_ICMS_COMO_DESCONTO,0)) ValIcmsComoDesconto,
                                    SUM(COALESCE(PECAOS.VAL_FCP_ST,0)) ValFcpSt,
                                    SUM(COALESCE(PECAOS.VALOR_ICMS_RETIDO,0)) ValIcmsRetido
                               FROM OFI_PECA_OS PECAOS
                              WHERE PECAOS.QUANTIDADE > COALESCE(PECAOS.QTD_DEVOLVIDA,0)
                              GROUP BY PECAOS.EMPRESA,
                                       PECAOS.REVENDA,
                                       PECAOS.CONTATO,
                                       PECAOS.NRO_SOLICITACAO,
                                       PECAOS.ITEM_ESTOQUE
                            ) opo on (opo.EMPRESA = OST.EMPRESA and opo.REVENDA = OST.REVENDA and opo.CONTATO = OST.CONTATO AND opo.NRO_SOLICITACAO = OST.NRO_SOLICITACAO and opo.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                 inner join TEL_PARAMETRO TP on (TP.EMPRESA = OPS.EMPRESA and TP.REVENDA = OPS.REVENDA)
                 inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = OPS.EMPRESA and PIR.REVENDA = OPS.REVENDA and PIR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                 inner join (select OPS.EMPRESA,
			                    OPS.REVENDA,
			                    OPS.CONTATO,
			                    OPS.NRO_SOLICITACAO,
			                    OPS.NRO_LANCAMENTO,
			                    OPS.ITEM_ESTOQUE,
			                    CC.TIPO_TRANSACAO,
			                    FTT.VALORIZACAO,
 		 	                    FTT.PCT_ACRESC_CUSTO_MED,
			                    FTT.APLICA_PCT_ACRESC_CUSTOMED,
			                    FTT.TIPO,
			                    FTT.PCT_ACRE_CUSMED_PISCOF,
			                    FTT.APLICA_ACRESC_CUSTMED_PISCOF,
			                    FTT.CALCULA_PIS_COFINS,
			                    PIE.CODIGO_TRIBUTACAO_E,
			                    GCTE.OPERACAO_FISCAL OPERACAO_FISCAL_E,
			                    PIE.CODIGO_TRIBUTACAO_S,
			                    GCTS.OPERACAO_FISCAL OPERACAO_FISCAL_S,
			                    PIE.BASE_COFINS,
			                    PIR.VAL_ESTOQUE,
			                    PIR.QTD_CONTABIL,
                                    PIR.CUS_ULT_COMPRA CustoUltimaCompra,
			                    PIE.PRECO_CUSTO CustoRecompra,
			                   case when COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 then COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) else OPS.VAL_UNITARIO end CustoMedio,
			                   case when FTT.VALORIZACAO = 'M' and COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 
			                      then case when FTT.APLICA_PCT_ACRESC_CUSTOMED = 'S' and COALESCE(FTT.PCT_ACRESC_CUSTO_MED,0) > 0
			                              then case when FTT.TIPO = 'S'
			                                      then case when GCTS.OPERACAO_FISCAL = 1
			                                              then case when FTT.APLICA_ACRESC_CUSTMED_PISCOF = 'S' and FTT.CALCULA_PIS_COFINS = 'S' and PIE.BASE_COFINS > 0 and FTT.PCT_ACRE_CUSMED_PISCOF > 0
			                                                      then (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (FTT.PCT_ACRE_CUSMED_PISCOF / 100)) + (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
			                                                      else (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
			                                                   end
			                                              else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)
			                                           end
			                                      else case when GCTE.OPERACAO_FISCAL = 1
			                                              then case when FTT.APLICA_ACRESC_CUSTMED_PISCOF = 'S' and FTT.CALCULA_PIS_COFINS = 'S' and PIE.BASE_COFINS > 0 and FTT.PCT_ACRE_CUSMED_PISCOF > 0
			                                                      then (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (FTT.PCT_ACRE_CUSMED_PISCOF / 100)) + (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
			                                                      else (COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) * (1 + (FTT.PCT_ACRESC_CUSTO_MED / 100)))
			                                                   end
			                                              else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)
			                                           end
			                                   end
			                              else COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0)
			                           end
			                      else case when COALESCE(PIR.VAL_ESTOQUE,0) > 0 and COALESCE(PIR.QTD_CONTABIL,0) > 0 then COALESCE(PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL,0) else OPS.VAL_UNITARIO end
			                   end CustoMedioComAcrescimo
			                FROM OFI_PECA_SOLICITADA OPS
			                inner join CAC_CONTATO CC on (CC.EMPRESA = OPS.EMPRESA and CC.REVENDA = OPS.REVENDA and CC.CONTATO = OPS.CONTATO)
			                left join FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = CC.TIPO_TRANSACAO)
			                inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = OPS.EMPRESA and PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
			                inner join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = OPS.EMPRESA and PIR.REVENDA = OPS.REVENDA and PIR.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
			                left join GER_CODIGO_TRIBUTACAO GCTE on (GCTE.EMPRESA = PIE.EMPRESA and GCTE.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_E)
			                left join GER_CODIGO_TRIBUTACAO GCTS on (GCTS.EMPRESA = PIE.EMPRESA and GCTS.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_S)
			             ) CM on (CM.EMPRESA = OPS.EMPRESA and CM.REVENDA = OPS.REVENDA and CM.CONTATO = OPS.CONTATO  and CM.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE and CM.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO and CM.NRO_LANCAMENTO = OPS.NRO_LANCAMENTO)
                 WHERE OPS.EMPRESA = :Empresa 
                   AND OPS.REVENDA = :Revenda 
                   AND OPS.CONTATO = :Contato ";

            var calculaOsPecas = DbContext.Obter<InformacoesPagamentoQuery>(sql, new { atendimento.Empresa, atendimento.Revenda, atendimento.Contato });

            if (calculaOsPecas is not null)
            {
                infoPagamento.ValorTotal += calculaOsPecas.ValorTotal;
                infoPagamento.LucroTotal += calculaOsPecas.LucroTotal;
            }

            return infoPagamento;
        }

        /// <summary>
        /// Totals the oficina services. The value follows SqlAtendimentoOficinaObterServicos. The
        /// cost per line is OFI_PARAMETRO.CUSTO_MAODEOBRA times quantity when that cost is above
        /// zero, otherwise the sale value itself. Example: 2 units at 100 with a labour cost of 40
        /// give value 200 and cost 80; without a labour cost the cost equals the value, 200.
        /// Retentions are also matched by NRO_LANCAMENTO_SOL here.
        /// </summary>
        private InformacoesPagamentoResult CalcularValoresOficinaServicos(DadosIdentificacaoAtendimentoModel atendimento, InformacoesPagamentoResult infoPagamento)
        {
            var sql = @"SELECT (SUM(OSS.VAL_UNITARIO * OSS.QUANTIDADE)
                              - SUM(OSS.VAL_DESCONTO)
                              - SUM(coalesce(oso.ValDescontoFranquia,0))
                              + SUM(((coalesce(oso.ValPcc,0) + coalesce(oso.ValIssRetido,0) + coalesce(oso.ValInssRetido,0) + coalesce(oso.ValDescontoIrrf,0)) * -1))
                              ) ValorTotal,
                           SUM(case when coalesce(OP.CUSTO_MAODEOBRA,0) > 0 then OP.CUSTO_MAODEOBRA * OSS.QUANTIDADE else (OSS.VAL_UNITARIO * OSS.QUANTIDADE) end) CustoTotal
                      FROM OFI_SERVICO_SOLICITADO OSS
                     INNER JOIN OFI_SOLICITACAO OST ON (OST.EMPRESA = OSS.EMPRESA
                                                    AND OST.REVENDA = OSS.REVENDA 
                                                    AND OST.CONTATO = OSS.CONTATO 
                                                    AND OST.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO)
                     inner join OFI_PARAMETRO OP on (OP.EMPRESA = OSS.EMPRESA and OP.REVENDA = OSS.REVENDA)
                      LEFT JOIN OFI_SERVICO OS ON (OS.EMPRESA = OSS.EMPRESA AND OS.SERVICO = OSS.SERVICO)
                      LEFT JOIN (select oso.EMPRESA,
	                                    oso.REVENDA,
	                                    oso.CONTATO,
	                                    oso.NRO_SOLICITACAO,
	                                    oso.SERVICO,
                                        oso.NRO_LANCAMENTO_SOL,
	                                    SUM(coalesce(oso.VAL_DESCONTO_FRANQUIA,0)) as ValDescontoFranquia,
	                                    SUM(coalesce(oso.VAL_DESCONTO_IRRF,0)) as ValDescontoIrrf,
	                                    SUM(coalesce(oso.VAL_CSLL,0) + coalesce(oso.VAL_PIS_ST,0) + coalesce(oso.VAL_COFINS_ST,0)) as ValPcc,
	                                    SUM(coalesce(oso.VAL_ISS_RETIDO,0)) as ValIssRetido,
	                                    SUM(coalesce(oso.VAL_INSS_RETIDO,0)) as ValInssRetido
	                               FROM OFI_SERVICO_OS oso
	                              GROUP BY oso.EMPRESA,
	                                       oso.REVENDA,
	                                       oso.CONTATO,
	                                       oso.NRO_SOLICITACAO,
	                                       oso.SERVICO,
                                           oso.NRO_LANCAMENTO_SOL
                                ) oso on (oso.EMPRESA = OST.EMPRESA and oso.REVENDA = OST.REVENDA and oso.CONTATO = OST.CONTATO AND oso.NRO_SOLICITACAO = OST.NRO_SOLICITACAO and OSO.NRO_LANCAMENTO_SOL = OSS.NRO_LANCAMENTO and oso.SERVICO = OSS.SERVICO)
                          WHERE OSS.EMPRESA = :Empresa 
                            AND OSS.REVENDA = :Revenda 
                            AND OSS.CONTATO = :Contato ";

            var calculaOsServicos = DbContext.Obter<InformacoesPagamentoQuery>(sql, new { atendimento.Empresa, atendimento.Revenda, atendimento.Contato });

            if (calculaOsServicos is not null)
            {
                infoPagamento.ValorTotal += calculaOsServicos.ValorTotal;
                infoPagamento.LucroTotal += calculaOsServicos.LucroTotal;
            }               

            return infoPagamento;
        }

        /// <summary>
        /// Builds the origin data a selection needs. Origin 28 looks up the OS number with the
        /// given transaction, and other origins send no OrdemServico. The transaction type comes
        /// from GetTipoTransacaoEValorizacao with the origin passed, whereas the inclusion path
        /// calls it without one.
        /// </summary>
        public SelPecaPaiConfiguraOrigemModel ObterDadosDeOrigem(ExcluirItemOrcamentoRequest request, DbTransaction transaction = null)
        {
            int? solicitacao = null;
            if (request.CodigoOrigem == 28)
            {
                solicitacao = new OrdemServicoModulo(DbContext)
                    .ObterNroOs(request.Empresa, request.Revenda, request.Contato, transaction);
            }

            var configuracaoBase = new ParametrosSelecaoPecasModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.Contato,
                TipoTransacao = AtendimentoBalcaoModulo.GetTipoTransacaoEValorizacao(request.Empresa, request.Revenda, request.Contato, request.CodigoOrigem).TipoTransacao,
                OrdemServico = solicitacao
            };

            var config = new IdentificadorBaseAtendimentoModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                CodigoOrigem = request.CodigoOrigem
            };

            var dadosOrigem = new SelPecaPaiConfiguraOrigemModel()
            {
                configuracaoOrigem = config,
                parametrosSelecao = configuracaoBase
            };

            return dadosOrigem;
        }

        /// <summary>
        /// Prepares the selection for the request's origin and returns the parts listed in it. The
        /// exclusion and quantity methods search this list by item and counter.
        /// </summary>
        public List<SelPecaPaiSelectionModel> BuscarPeca(ExcluirItemOrcamentoRequest request, DbTransaction transaction = null)
        {
            var selPreparo = PreparaSelecaoTeleatendimento(request, transaction);

            return ListaPecasSelecionadasTeleatendimento(request, selPreparo, transaction);
        }

        /// <summary>
        /// PreparaSelecao returns the selection index that ListaPecasSelecionadasTeleatendimento
        /// and AtualizaListaDeSelecionados use afterwards.
        /// </summary>
        private SelPecaPaiVerificaStatusSelecao PreparaSelecaoTeleatendimento(ExcluirItemOrcamentoRequest request, DbTransaction transaction = null)
        {
            var dadosOrigem = ObterDadosDeOrigem(request, transaction);

            return selPecaPaiSelectionModulo.PreparaSelecao(dadosOrigem, null, false, null, null, dbTransaction: transaction);
        }

        /// <summary>
        /// Lists the parts in the selection index from selPreparo, identified by empresa, revenda,
        /// user and origin.
        /// </summary>
        private List<SelPecaPaiSelectionModel> ListaPecasSelecionadasTeleatendimento(ExcluirItemOrcamentoRequest request, SelPecaPaiVerificaStatusSelecao selPreparo, DbTransaction transaction = null)
        {
            IdentificadorBaseAtendimentoModel identificadores = new IdentificadorBaseAtendimentoModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                CodigoOrigem = request.CodigoOrigem
            };

            return new SelPecaPaiSelectionModulo(DbContext).ListaPecasSelecionadas(identificadores, selPreparo.IndiceSelecao, transaction);
        }

        /// <summary>
        /// Removes a balcão part after finding it in the selection by ItemEstoque and by
        /// ContadorItem equal to request.Ordem. No match raises a parameters exception. The removal
        /// also records a lost sale with quantity, unit price and codigoMotivo, which is -1 when
        /// not given.
        /// </summary>
        public string AtendimentoBalcaoExcluirPeca(ExcluirItemOrcamentoRequest request, DbTransaction transaction = null, int codigoMotivo = -1)
        {
            var listaPecaSelecionada = BuscarPeca(request, transaction);
            if (listaPecaSelecionada is not null && listaPecaSelecionada.Any(x => x.ItemEstoque == request.ItemEstoque && x.ContadorItem == request.Ordem))
            {
                var pecaParaExcluir = listaPecaSelecionada.First(x => x.ItemEstoque == request.ItemEstoque && x.ContadorItem == request.Ordem);

                // Its result is not read, so it can stop the exclusion only by throwing. It runs
                // before the lost-sale record is built.
                new AtendimentoBalcaoModulo().ItemPodeSerExcluido(request.Empresa, request.Revenda, request.Contato, request.Usuario, request.ItemEstoque, pecaParaExcluir.ContadorItem, request.CodigoOrigem);

                var registroVendaPerdidaRequisicaoModel = new ParametrosRegistroVendaPerdidaModel()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    Usuario = request.Usuario,
                    Cliente = request.Cliente,
                    CodigoOrigem = request.CodigoOrigem,
                    CodigoEstoque = request.ItemEstoque,
                    Quantidade = (int)pecaParaExcluir.Quantidade,
                    Preco = pecaParaExcluir.ValorUnitario,
                    CodigoMotivo = codigoMotivo
                };

                // The quantity is truncated to int for the lost-sale record. The selection Ordem
                // and ContadorItem identify the row to remove.
                MelveLin.Pecas.Compartilhado.Modulos.CompartilhadoPecasCRMModulo.ExcluiItemSelecionadoDoAtendimentoBalcao(registroVendaPerdidaRequisicaoModel, pecaParaExcluir.Ordem, (int)pecaParaExcluir.ContadorItem);
            }
            else
                throw new BeltaroParametrosRequestInvalidos("Peça não localizada.");

            return $"Peça excluída com sucesso!";
        }

        /// <summary>
        /// Removes a part from an oficina attendance. The origin must test as autoshop, and the
        /// part is matched in the selection by item, by ContadorItem equal to NroLancamento, and by
        /// NroSolicitacao. Each failure raises a parameters exception.
        /// </summary>
        public string AtendimentoOficinaExcluirPeca(ExcluirItemOrcamentoRequest request, DbTransaction transaction = null)
        {
            var nroOrigemOsautoshop = new IdentificadorBaseAtendimentoModel() { 
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                CodigoOrigem = request.CodigoOrigem };

            if (SelPecaPaiOrigemModulo.TestaOrigem(nroOrigemOsautoshop).AtendimentoAutoshop())
            {
                var listaPecaSelecionada = BuscarPeca(request, transaction);
                if (listaPecaSelecionada is not null && listaPecaSelecionada.Any(x => x.ItemEstoque == request.ItemEstoque && x.ContadorItem == request.NroLancamento && x.NroSolicitacao == request.NroSolicitacao))
                {
                    int? numeroOS = null;
                    var pecaParaExcluir = listaPecaSelecionada.First(
                        x => x.ItemEstoque == request.ItemEstoque && x.ContadorItem == request.NroLancamento && x.NroSolicitacao == request.NroSolicitacao);
                    // Origin 28 needs the OS number on the exclusion model; other origins leave it
                    // null.
                    if (request.CodigoOrigem == 28)
                    {
                        numeroOS = new OrdemServicoModulo().ObterNroOs(request.Empresa, request.Revenda, request.Contato);
                    }

                    // ExcluirPeca receives this exclusion model. It carries the origin, the
                    // contact's transaction type, and the counter, quantity, price and
                    // solicitation of the matched row.
                    var pecaExclusao = new SelPecaPaiInsereNaSelecaoModel()
                    {
                        contato = request.Contato,
                        dadosOrigem = new SelPecaPaiConfiguraOrigemModel()
                        {
                            configuracaoOrigem = nroOrigemOsautoshop,
                            parametrosSelecao = new ParametrosSelecaoPecasModel()
                            {
                                Empresa = request.Empresa,
                                Revenda = request.Revenda,
                                Contato = request.Contato,
                                TipoTransacao = AtendimentoBalcaoModulo.GetTipoTransacaoEValorizacao(
                                    request.Empresa, request.Revenda, request.Contato).TipoTransacao,
                                OrdemServico = numeroOS
                            }
                        },
                        dadosDoItem = new SelPecaPaiDadosOrigemParaSelecao()
                        {
                            ItemEstoque = request.ItemEstoque,
                            ContadorItem = pecaParaExcluir.ContadorItem,
                            Quantidade = pecaParaExcluir.Quantidade,
                            ValorUnitario = pecaParaExcluir.ValorUnitario,
                            NroSolicitacao = pecaParaExcluir.NroSolicitacao
                        },
                    };

                    new AtendimentoOficinaModulo(DbContext).ExcluirPeca(pecaExclusao, true, transaction);
                }
                else
                    throw new BeltaroParametrosRequestInvalidos("Peça não localizada.");
            }
            else
                throw new BeltaroParametrosRequestInvalidos("Origem não pertence ao AutoShop.");

            return $"Peça excluída com sucesso!";
        }

        /// <summary>
        /// Removes a service identified by labour code, solicitation and lançamento through
        /// AtendimentoOficinaModulo. No lookup in the selection is made first.
        /// </summary>
        public string AtendimentoOficinaExcluirServico(ExcluirItemOrcamentoRequest request)
        {
            var servicoItem = new ManutencaoAtendimentoServicosItem()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                Contato = request.Contato,
                MaoDeObra = request.MaoDeObra,
                NroSolicitacao = (int)request.NroSolicitacao,
                NroLancamento = (int)request.NroLancamento
            };

            new AtendimentoOficinaModulo().ExcluirServico(servicoItem);

            return $"Serviço excluído com sucesso!";
        }

        /// <summary>
        /// Removes a payment condition from the attendance tables first, then removes the matching
        /// payment through BeltaroPromoMotorPagamentoModulo, using the same identification for
        /// both.
        /// </summary>
        public string ExcluirCondicaoPagamento(ExcluirItemOrcamentoRequest request)
        {
            var itemIdentificacao = new DadosRemocaoCondicaoModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                Contato = request.Contato,
                CodigoOrigem = request.CodigoOrigem,
                Condicao = request.Condicao,
                Contador = request.Contador,
                NumeroDeDias = request.NumeroDeDias,
                Valor = request.Valor,
                TipoServicoOS = request.TipoServicoOS
            };

            var tabelasModulo = new FormasPagamentoModulo();
            tabelasModulo.RemoverCondicao(itemIdentificacao);

            new BeltaroPromoMotorPagamentoModulo().RemovePagamento(itemIdentificacao);

            return "Condição de Pagamento excluído(s) com sucesso!";
        }

        /// <summary>
        /// Changes a balcão part's quantity after matching it by item and by ContadorItem equal to
        /// request.Ordem. No match raises a parameters exception. ProcessaItemAlteracao stores the
        /// new quantity in the selection.
        /// </summary>
        public string AtendimentoBalcaoAlterarQuantidadePeca(QuantidadeItemOrcamentoRequest request, DbTransaction transaction = null)
        {
            var listaPecaSelecionada = BuscarPeca(request, transaction);
            if (listaPecaSelecionada is not null && listaPecaSelecionada.Any(x => x.ItemEstoque == request.ItemEstoque && x.ContadorItem == request.Ordem))
            {
                var pecaParaAlterar = listaPecaSelecionada.First(x => x.ItemEstoque == request.ItemEstoque && x.ContadorItem == request.Ordem);
                ProcessaItemAlteracao(pecaParaAlterar, request, transaction);
            }
            else
                throw new BeltaroParametrosRequestInvalidos("Peça não localizada.");

            return $"Quantidade de peças modificada com sucesso.";
        }
        /// <summary>
        /// Applies returned quantities to an open balcão attendance. The selection is prepared and
        /// listed once. For each returned part, the request is rewritten with its item, its order
        /// (OrdemDevolucao when set, else Ordem) and the returned quantity, and the matching row is
        /// changed. Parts not found are skipped, and the selection is closed once at the end.
        /// Afterwards the request object keeps the last part's values.
        /// </summary>
        public void AtendimentoBalcaoAlterarQuantidadePecasDevolucao(QuantidadeItemOrcamentoRequest request, List<DevolucaoDadosItensNFModel> pecas, DbTransaction transaction = null)
        {
            // Returns when IsAny reports no parts, which also skips opening a selection.
            if (!pecas.IsAny())
                return;

            var selecaoDados = PreparaSelecaoTeleatendimento(request, transaction);
            var listaPecaSelecionada = ListaPecasSelecionadasTeleatendimento(request, selecaoDados, transaction);

            foreach (DevolucaoDadosItensNFModel peca in pecas)
            {
                request.ItemEstoque = peca.ItemEstoque;
                request.Ordem = peca.OrdemDevolucao ?? peca.Ordem;
                // The returned quantity is truncated to int and becomes the new quantity passed to
                // ProcessaItemAlteracao.
                request.Quantidade = (int)peca.QuantidadeDevolucao;
                var pecaParaAlterar = listaPecaSelecionada.FirstOrDefault(x => x.ItemEstoque == request.ItemEstoque && x.ContadorItem == request.Ordem);

                if (pecaParaAlterar is not null)
                    ProcessaItemAlteracao(pecaParaAlterar, request, transaction);
            }

            var identificador = new IdentificadorBaseAtendimentoModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                CodigoOrigem = request.CodigoOrigem,
            };

            selPecaPaiSelectionModulo.EncerraSelecao(identificador, selecaoDados.IndiceSelecao);
        }

        /// <summary>
        /// Changes an oficina part's quantity. The permission result is not read, so only an
        /// exception from PermiteAlterarOrcamento stops the change. For autoshop origins, the part
        /// is matched by item, lançamento and solicitation and re-priced by ProcessaItemAlteracao.
        /// AtualizarPeca then writes it to the attendance, with NovaTransferencia false when
        /// missing.
        /// </summary>
        public string AtendimentoOficinaAlterarQuantidadePeca(QuantidadeItemOrcamentoRequest request, DbTransaction transaction = null)
        {
            var alteraOrcamentoAtivo = new PermiteAlterarOrcamentoRequest
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.Contato,
                Usuario = request.Usuario,
                Operacao = OperacaoAlteracaoOrcamento.AssociarPeca
            };
            new MelveLin.Application.Oficina.Modulo.ManipulaOrcamentoModulo().PermiteAlterarOrcamento(alteraOrcamentoAtivo);

            var nroOrigemOsautoshop = new IdentificadorBaseAtendimentoModel() { 
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                CodigoOrigem = request.CodigoOrigem };

            if (SelPecaPaiOrigemModulo.TestaOrigem(nroOrigemOsautoshop).AtendimentoAutoshop())
            {
                var listaPecaSelecionada = BuscarPeca(request, transaction);
                if (listaPecaSelecionada is not null && listaPecaSelecionada.Any(x => x.ItemEstoque == request.ItemEstoque && x.ContadorItem == request.NroLancamento && x.NroSolicitacao == request.NroSolicitacao))
                {
                    var pecaParaAlterar = listaPecaSelecionada.First(
                        x => x.ItemEstoque == request.ItemEstoque && x.ContadorItem == request.NroLancamento && x.NroSolicitacao == request.NroSolicitacao);
                    var pecaAlterada = ProcessaItemAlteracao(pecaParaAlterar, request, transaction);

                    new AtendimentoOficinaModulo(DbContext).AtualizarPeca(pecaAlterada, transaction, request.NovaTransferencia.GetValueOrDefault());
                }
                else
                    throw new BeltaroParametrosRequestInvalidos("Peça não localizada.");
            }
            else
                // Not thrown: AberturaOSModulo (origin 45) and OrdemServicoModulo (origin 212) call
                // this for their stock-zero parts and go on with their work.
                new BeltaroParametrosRequestInvalidos("Origem não pertence ao AutoShop.");

            return $"Quantidade de peças modificada com sucesso.";
        }

        /// <summary>
        /// Sends the closing message for an attendance over WhatsApp. The TEL parameter must exist
        /// with a non-blank WhatsappMsgFechamento, otherwise a 412 exception is raised before
        /// anything is generated. Origin 32 generates a parts quote and records its sending through
        /// CompartilhadoPecasCRMModulo, and other origins send the oficina quote report.
        /// </summary>
        public RetornoWhatsAppModel FinalizarAtendimento(DadosIdentificacaoAtendimentoModel atendimento)
        {
            var parametro = new TelParametroModulo().ObterRegistroTelParametro(new TelParametroBaseModel
            {
                Empresa = atendimento.Empresa,
                Revenda = atendimento.Revenda
            });

            if (string.IsNullOrWhiteSpace(parametro?.WhatsappMsgFechamento))
                throw new BeltaroException("Mensagem de fechamento via WhatsApp inválida. Verifique se os parâmetros para a empresa/revenda foram criados.", new System.Diagnostics.StackTrace(true), 412);

            RetornoWhatsAppModel resultado;

            if (atendimento.CodigoOrigem == 32)
            {
                // A fresh identification model carries only empresa, revenda, user, contato and
                // origin into quote generation.
                var novoAtendimento = new DadosIdentificacaoAtendimentoModel
                {
                    Empresa = atendimento.Empresa,
                    Revenda = atendimento.Revenda,
                    Usuario = atendimento.Usuario,
                    Contato = atendimento.Contato,
                    CodigoOrigem = atendimento.CodigoOrigem
                };

                // GeraOrcamentoAtendimento produces the quote, whose number is paired with the
                // contact data for the WhatsApp record.
                var orcamento = new PecOrcamentoModulo().GeraOrcamentoAtendimento(novoAtendimento, null, false);

                var telefone = new ImpressaoOrcamentoModel
                {
                    InfoContato = novoAtendimento,
                    NumeroOrcamento = orcamento.NumeroOrcamento
                };

                resultado = new CompartilhadoPecasCRMModulo().GravaProvidenciaEnvioOrcamentoPorWhatsApp(telefone, parametro);
            }
            else
            {
                var report = new MelveLin.Oficina.Relatorios.AutoShop.AutoShopOrcamentoReport(atendimento.Empresa, atendimento.Revenda, atendimento.Contato);
                resultado = report.EnvioOrcamentoPorWhatsApp(parametro);
            }

            return resultado;
        }

        /// <summary>
        /// Returns an attendance's items without paging. Origin 'P' reads invoice lines when
        /// Situacao is 9 and the open balcão lines otherwise. Origin 'O' fills both parts and
        /// services, and any other origin gets an empty result.
        /// </summary>
        public ItensAtendimentoResult RetornarItensAtendimento(ItensAtendimentoRequest request)
        {
            if(request.Origem == 'P')
            {
                var filtro = new DadosAdicionaisBalcaoPecas()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato
                };
                if(request.Situacao == 9) //Encerrado
                    return new ItensAtendimentoResult() { Pecas = ObterListaAtendimentoBalcaoObterPecasEncerrado(filtro) };
                else
                    return new ItensAtendimentoResult() { Pecas = ObterListaAtendimentoBalcaoObterPecas(filtro) };
            }

            if(request.Origem == 'O')
            {
                return new ItensAtendimentoResult()
                {
                    Pecas = ObterListaAtendimentoOficinaObterPecas(
                    new DadosAdicionaisOficinaPecas 
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato
                    }),
                    Servicos = ObterListaAtendimentoOficinaObterServicos(
                        new DadosAdicionaisOficinaServicos
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contato = request.Contato
                        })
                };
            }
            return new ItensAtendimentoResult();
        }

        /// <summary>
        /// Recomputes a selected part for a new quantity and stores it. The promotion discount is
        /// removed from Desconto first. When a manual discount remains and the quantity changes,
        /// the discount is turned into a percentage of the gross value net of promotion and then
        /// zeroed, so AlteraPrecoPorDesconto can reapply it to the new quantity. Example: unit 50,
        /// quantity 4, promotion 20 and Desconto 50 leave 30, and 30 / (200 - 20) × 100 = 16.67%.
        /// </summary>
        private SelPecaPaiInsereNaSelecaoModel ProcessaItemAlteracao(SelPecaPaiSelectionModel itemAlterar, QuantidadeItemOrcamentoRequest request, DbTransaction transaction = null)
        {
            itemAlterar.Desconto -= itemAlterar.DescontoBeltaroPromo ?? 0;
            decimal percentualNovo = decimal.Zero;
            // The conversion is skipped when the quantity stays the same or when the price or
            // quantity is not positive. In that case the discount stays a fixed amount on the
            // line.
            if (itemAlterar.Desconto > 0 && (int)itemAlterar.Quantidade != request.Quantidade && itemAlterar.ValorUnitario > 0 && itemAlterar.Quantidade > 0)
            {
                percentualNovo = ((decimal)itemAlterar.Desconto / ((decimal)(itemAlterar.ValorUnitario * itemAlterar.Quantidade) - (decimal)itemAlterar.DescontoBeltaroPromo.GetValueOrDefault(0.0)) * 100).Arredonda(2);
                itemAlterar.Desconto = 0;
            }

            // A new selection module is built here with its own promotion modules over the same
            // DbContext.
            var selPecaPaiSelectionModulo = new SelPecaPaiSelectionModulo(new BeltaroPromoMotorModulo(DbContext), new BeltaroPromoMotorAlteraOpcaoModulo(), DbContext);

            var dadosOrigem = ObterDadosDeOrigem(request, transaction);
            var itemNovo = new SelPecaPaiInsereNaSelecaoModel()
            {
                contato = request.Contato,
                dadosOrigem = dadosOrigem,
                dadosDoItem = itemAlterar
            };
            itemNovo.permiteEditarValorDesconto = true;
            // Valorização is looked up for the item alone and the contact, using the origin built
            // by ObterDadosDeOrigem.
            itemNovo.valorizacao = selPecaPaiSelectionModulo.VerificaValorizacao(new SelPecaPaiDadosOrigemParaSelecao { ItemEstoque = request.ItemEstoque }, request.Contato,
                itemNovo.dadosOrigem.configuracaoOrigem);

            // Quantity is changed first and then the percentage discount is applied, so the
            // discount works on a model that already carries the new quantity.
            itemNovo = selPecaPaiSelectionModulo.AlteraQuantidade(itemNovo, request.Quantidade, dbTransaction: transaction);
            if (percentualNovo > decimal.Zero)
                itemNovo = selPecaPaiSelectionModulo.AlteraPrecoPorDesconto(itemNovo, null, (double)percentualNovo, true, dbTransaction: transaction);

            // Writes the item back to its place in the selection through the row's own Ordem. The
            // oficina path persists the returned model with AtualizarPeca.
            selPecaPaiSelectionModulo.AtualizaListaDeSelecionados(itemNovo, itemAlterar.Ordem, null, dbTransaction: transaction);

            return itemNovo;
        }
    }
}
