/*
 * Two e-commerce flows for the parts module run through this class. EmiteNotaFiscalEcommerce takes
 * an existing counter-service contact and moves it to an issued invoice. It finds and approves the
 * contact, makes sure the user's cash register is open for today and adds a payment if none
 * exists. It then commits the items, confirms the romaneio when required, queues the contact with
 * InsereFrenteCaixaOuExpedicao and finally emits the note. AtualizaIntegracaoEcommerce inserts or
 * updates one PEC_ITENS_INTEGRADOS row per product for integration type 3 and stamps
 * PEC_ITEM_REVENDA, reporting each product's outcome separately. The remaining public and private
 * methods are single SQL statements run through the inherited DbContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Model;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Ecommerce;
using MelveLin.DTO.Results;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Financeiro.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;

namespace MelveLin.Application.Pecas.Modulo
{
    public class PecasEcommerceModulo : BaseModulo
    {
        /// <summary>
        /// Helper used only to reserve the next ID_ITEM_INTEGRADO when a new integrated-item row is
        /// inserted.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;
        /// <summary>
        /// These collaborators are created once per instance and shared by every call, so one
        /// PecasEcommerceModulo reuses the same faturamento, CRM and cash-closing helpers across
        /// requests.
        /// </summary>
        private readonly CompartilhadoPecasFaturamentoModulo compartilhadoFaturamento = new CompartilhadoPecasFaturamentoModulo();
        private readonly CompartilhadoPecasCRMModulo compartilhadoPecas = new CompartilhadoPecasCRMModulo(null);
        private readonly FechamentoCaixaModulo fechamentoCaixa = new FechamentoCaixaModulo();

        public PecasEcommerceModulo()
        {
            funcoesGerais = new FuncoesGerais();
        }

        public EmiteNotaFiscalEcommerceResult EmiteNotaFiscalEcommerce(ContatoIntegracaoEcommerceRequest request)
        {
            // Passed to the counter-service query below.
            const bool considerarRegPonto = false;

            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
            // Loaded before the lookup so the not-found error message can show the company name
            // next to the Empresa.Revenda pair.
            var razaoSocial = gerRevendaModulo.RetornaRazaoSocial(request.Empresa, request.Revenda);

            // Every class flag is switched on so the lookup finds the contact whatever class its
            // items fall into.
            FiltroConsultaAtendimentoBalcaoModel filtro = new FiltroConsultaAtendimentoBalcaoModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.Contato,
                TodosAtendimentosParaAutorizar = false,
                ClasseA = true,
                ClasseB = true,
                ClasseC = true,
                ClasseD = true,
                ClasseN = true
            };

            PecConsultaAtendimentoBalcaoModulo pecConsultaAtendimentoBalcaoModulo = new PecConsultaAtendimentoBalcaoModulo();
            var lst = pecConsultaAtendimentoBalcaoModulo.GetConsultaAtendimentoBalcao(filtro, null, true, considerarRegPonto);
            // An empty or null result stops the flow with status 412 before anything is written.
            if (lst == null || lst.Count == 0)
            {
                throw new BeltaroException($"Contato n° {request.Contato} não foi localizado em {razaoSocial} ({filtro.Empresa}.{filtro.Revenda} para as condições do filtro)", "", null, 412);
            }

            // Only the first returned entry is used; its Cliente fills both the customer and the
            // invoice customer, and its Valor becomes the payment amount if one has to be created.
            var atendimento = lst[0];
            // Fixed sale settings for every e-commerce invoice: sale type 'V', the same customer
            // on the contact and on the note, and no reference to another invoice.
            DadosConfirmacaoAtendimento dadosAtendimento = new DadosConfirmacaoAtendimento
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.Contato,
                TipoTransacao = request.TipoTransacao,
                Usuario = request.Usuario,
                TipoVenda = 'V',
                RetornaModalCondicaoPagamento = false,
                ConsiderarCustoFinanceiro = true,
                SomaIcmsNormalEmNotaPecaImportada = false,
                Cliente = atendimento.Cliente,
                ClienteNotaFiscal = atendimento.Cliente,
                TipoCliente = 0, /*Cliente*/
                RefereOutraNotaFiscal = 'N',
                AjusteEstorno = 'N'
            };

            var usuariosModulo = new UsuariosModulo();
            // The register check runs before the approval update, so a user with no linked
            // register fails without changing the contact.
            int? caixaUsuario = usuariosModulo.BuscaCaixaUsuarioRevenda(request.Empresa, request.Revenda, request.Usuario);
            if (!caixaUsuario.HasValue)
            {
                throw new BeltaroException($"[Erro 2066] Usuário não possui caixa vinculado. Vincule um caixa para o usuário em Configuração - Cadastros - Menus/Usuários - Usuários e Permissões, aba [Acesso Menus], campo [Caixa].", "", null, 412);
            }

            // Marks the contact as approved ("S") by the requesting user before payments and items
            // are handled.
            pecConsultaAtendimentoBalcaoModulo.EditaAprovacaoAtendimento(request.Empresa, request.Revenda, request.Contato, request.Usuario, "S");

            // When the register is not open for today's date, the last closing is fetched and
            // FechamentoCaixaDia is run from it to today, so the later front-desk step finds an
            // open register.
            if (!fechamentoCaixa.CaixaAberto(request.Empresa, request.Revenda, caixaUsuario.Value, DateTime.Now.Date))
            {
                var ultimoFechamento = fechamentoCaixa.BuscaUltimoCaixa(request.Empresa, request.Revenda, caixaUsuario.Value);
                fechamentoCaixa.FechamentoCaixaDia(request.Empresa, request.Revenda, caixaUsuario.Value, ultimoFechamento, DateTime.Now.Date);
            }

            AtendimentoBalcaoModulo atendimentoBalcaoModulo = new AtendimentoBalcaoModulo();
            // A payment is created only when the contact has none. Existing payment rows are kept
            // as they are.
            var pagamentos = atendimentoBalcaoModulo.ListaPagamentos(dadosAtendimento);
            if (pagamentos.ListaPagamentos.Count == 0)
            {
                // The single payment uses the condition stored in PEC_PARAMETRO and covers the
                // whole contact value. For example, a contact worth 250.00 gets one row of 250.00
                // at 100 percent.
                int condicaoPagamento = GetCondicaoPagamento(request.Empresa, request.Revenda);
                InsereFormaDePagamento(request.Empresa, request.Revenda, request.Contato, condicaoPagamento, atendimento.Valor);
            }

            // Items are committed before the romaneio and invoice steps, with the same
            // CodigoOrigem used in the romaneio calls below.
            compartilhadoPecas.ComprometerItem(new DadosIdentificacaoAtendimentoModel { Empresa = request.Empresa, Revenda = request.Revenda, Contato = request.Contato, Usuario = request.Usuario, CodigoOrigem = 32 });

            var dadosRomaneio = AtendimentoBalcaoModulo.BuscaDadosTransacao(dadosAtendimento.TipoTransacao);

            // The romaneio is built and confirmed only when the parameter for this company and
            // revenda enables it and the transaction type's NotaOrdem is not 'S'. Otherwise the
            // block is skipped entirely.
            if (PecParametroModulo.ControlaRomaneio(dadosAtendimento.Empresa, dadosAtendimento.Revenda) && dadosRomaneio.NotaOrdem != 'S')
            {
                ConfiguraRomaneioModulo configuraRomaneioModulo = new ConfiguraRomaneioModulo();
                PecDadosIdentificacaoRomaneioSolicitadoModel dadosParaListaRomaneio = new PecDadosIdentificacaoRomaneioSolicitadoModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    Usuario = request.Usuario,
                    CodigoOrigem = 32
                };

                // The configuration list is generated, then updated with the user and mode "R",
                // and only the updated list is passed to ConfirmaRomaneio. The three calls must
                // stay in this order.
                var configRomaneio = configuraRomaneioModulo.GeraListaInterfaceConfiguracaoRomaneio(dadosParaListaRomaneio, true);
                var configRomaneioAtualizado = configuraRomaneioModulo.AtualizaListaConfiguracaoRomaneio(configRomaneio, request.Usuario, "R", null, null);

                configuraRomaneioModulo.ConfirmaRomaneio(new DadosIdentificacaoAtendimentoModel { Empresa = request.Empresa, Revenda = request.Revenda, Contato = request.Contato, Usuario = request.Usuario, CodigoOrigem = 32 }, configRomaneioAtualizado, null);
            }

            // The contact is placed in front-desk or expedition after payment, commitment and
            // romaneio are done, and just before the note is emitted.
            compartilhadoFaturamento.InsereFrenteCaixaOuExpedicao(dadosAtendimento);

            // Emission receives the e-commerce order number and a fresh PecPedidoEcommerceModulo.
            // Its result is returned to the caller unchanged.
            return new EmiteNotaModulo().EnviaNotaFrenteCaixa
                (
                    request.Empresa, request.Revenda, request.Contato, "N", request.Usuario, request.PedidoEcommerce, new PecPedidoEcommerceModulo()
                );
        }

        /// <summary>
        /// The revenda is resolved once from the request CNPJ and reused for every product. Results
        /// come back in the same order as ListaDeProdutos, one per product. An empty list returns
        /// an empty result list.
        /// </summary>
        public IList<AtualizaIntegracaoEcommerceResult> AtualizaIntegracaoEcommerce(AtualizaIntegracaoEcommerceRequest request)
        {
            GerRevendaModulo revendaModulo = new GerRevendaModulo(request.Cnpj, false);
            List<AtualizaIntegracaoEcommerceResult> listaRetorno = new List<AtualizaIntegracaoEcommerceResult>();

            for (int index = 0; index < request.ListaDeProdutos.Count; index++)
            {
                // Each product is handled on its own: a failure is returned inside its result and
                // does not stop the loop.
                AtualizaIntegracaoEcommerceResult result = AtualizaIntegracaoEcommerce(revendaModulo.Revenda, request.ListaDeProdutos[index]);
                listaRetorno.Add(result);
            }

            return listaRetorno;
        }

        /// <summary>
        /// Every exception is caught and turned into a result whose Status stays false and whose
        /// Mensagem holds the exception message. For example, IntegraEcommerce 'X' fails validation
        /// and returns Status false with that text. Status becomes true only after every write
        /// below has succeeded.
        /// </summary>
        public AtualizaIntegracaoEcommerceResult AtualizaIntegracaoEcommerce(int revenda, AtualizaIntegracaoEcommerceModel produto)
        {
            AtualizaIntegracaoEcommerceResult result = new AtualizaIntegracaoEcommerceResult()
            {
                AtualizaIntegracaoEcommerceModel = produto,
                Mensagem = null,
                Status = false
            };

            try
            {

                // Only 'S' and 'N' are accepted, because the value is written straight into
                // PEC_ITENS_INTEGRADOS.INTEGRADO.
                if (produto.IntegraEcommerce != 'S' && produto.IntegraEcommerce != 'N')
                {
                    throw new ArgumentException($"Valor de IntegraEcommerce inválido. IntegraEcommerce: '{produto.IntegraEcommerce}'");
                }

                // Throws when the public item code is not registered for this company and revenda.
                // The throw is caught above and becomes the product's message.
                VerificaItemEstoque(produto.IdEmpresa, revenda, produto.IdItemEstoquePub);

                int idIntegraPecas = ObterIntegracaoEPecas(produto.IdEmpresa, revenda);

                // A zero result is treated as no integration of type 3 for this company and
                // revenda.
                if (idIntegraPecas == 0)
                {
                    throw new ArgumentException($"Não existe Integração e-Peças para esta Empresa. Empresa: '{produto.IdEmpresa}' Revenda: '{revenda}'");
                }

                PecItemEstoqueVolumeItemModel modelItem = ObterPecItemEstoqueModel(produto.IdEmpresa, produto.IdItemEstoquePub);
                // The integration id is copied onto the item so that the insert branch writes it
                // into INTEGRACAO.
                modelItem.IdIntegracao = idIntegraPecas;

                // Looks up an existing integrated-item row for this item under integration type 3.
                // A null result selects the insert branch.
                PecItemEstoqueVolumeItemModel volumeItem = ObterPecItemEstoqueVolumeItemModel(revenda, produto.IdEmpresa, modelItem.ItemEstoque);

                if (volumeItem == null)
                {
                    // A new ID_ITEM_INTEGRADO is reserved before the insert, which stores it
                    // together with the requested 'S' or 'N' flag.
                    int idItemIntegrado = funcoesGerais.BuscaProximoNumero(1, 1, "PEC_ITENS_INTEGRADOS", "ID_ITEM_INTEGRADO", 1, "", 0);
                    InserePecItensIntegrados(produto.IdEmpresa, revenda, idItemIntegrado, modelItem, produto.IntegraEcommerce);

                    ObterPecItemEstoqueVolumeItemModel(revenda, produto.IdEmpresa, modelItem.ItemEstoque);
                }
                else
                {

                    // The existing row's id is copied so the update targets that row. The flag is
                    // then overwritten in the database with the requested value.
                    modelItem.IdItemIntegrado = volumeItem.IdItemIntegrado;
                    modelItem.IntegraEcommerce = volumeItem.IntegraEcommerce;
                    AtualizaPecItensIntegrados(produto.IdEmpresa, revenda, modelItem, produto.IntegraEcommerce);

                }

                // Runs in both branches and throws if no PEC_ITEM_REVENDA row matches, so a
                // missing revenda row makes the whole product fail.
                AtualizaPecItemRevenda(produto.IdEmpresa, revenda, modelItem.ItemEstoque);

                result.Status = true;
                result.Mensagem = "Produto alterado com sucesso";

                return result;
            }
            catch (Exception ex)
            {
                result.Mensagem = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// The scalar returns the internal ITEM_ESTOQUE for the public code through the
        /// PEC_ITEM_REVENDA join. A result of 0 is read as not found.
        /// </summary>
        public void VerificaItemEstoque(int idEmpresa, int revenda, string idItemEstoquePub)
        {
            string query = @"   select  pie.ITEM_ESTOQUE
                            from    PEC_ITEM_REVENDA pir
                            inner join PEC_ITEM_ESTOQUE pie 
                                on (pie.EMPRESA = pir.EMPRESA 
                                and pie.ITEM_ESTOQUE = pir.ITEM_ESTOQUE)
                            where   pie.ITEM_ESTOQUE_PUB    = :idItemEstoquePub
                            and     pir.EMPRESA             = :idEmpresa
                            and     pir.REVENDA             = :revenda";

            int result = DbContext.ExecuteScalar<int>(query, new { idEmpresa, revenda, idItemEstoquePub });

            if (result == 0)
            {
                throw new ArgumentException($"Item {idItemEstoquePub} não cadastrado para revenda {revenda} e empresa {idEmpresa}");
            }
        }

        public PecItemEstoqueVolumeItemModel ObterPecItemEstoqueModel(int idEmpresa, string idItemEstoquePub)
        {

            // Besides the keys, the item dimensions are loaded here, so the returned model carries
            // width, length and height.
            string query = @"   select
	                            pie.EMPRESA             as Empresa,
	                            pie.ITEM_ESTOQUE        as ItemEstoque,
	                            pie.ITEM_ESTOQUE_PUB    as ItemEstoquePub,
	                            pie.LARGURA_ITEM        as LarguraItem,
	                            pie.COMPRIMENTO_ITEM    as ComprimentoItem,
	                            pie.ALTURA_ITEM         as AlturaItem
                            from
	                            PEC_ITEM_ESTOQUE pie 
                            where
	                            pie.EMPRESA = :idEmpresa
	                            and pie.ITEM_ESTOQUE_PUB = :idItemEstoquePub";

            return DbContext.QueryFirst<PecItemEstoqueVolumeItemModel>(query, new { idEmpresa, idItemEstoquePub });
        }

        public int ObterIntegracaoEPecas(int idEmpresa, int revenda)
        {
            // Only integrations of type 3 are considered. If several rows matched, the scalar
            // would take the first value returned.
            string query = @"   select
	                            pit.ID_INTEGRACAO
                            from
	                            PEC_INTEGRACOES pit 
                            where
	                            pit.EMPRESA = :idEmpresa
	                            and pit.REVENDA = :revenda
	                            and pit.INTEGRATION_TYPE = 3";

            return DbContext.ExecuteScalar<int>(query, new { revenda, idEmpresa });
        }

        public PecItemEstoqueVolumeItemModel ObterPecItemEstoqueVolumeItemModel(int revenda, int idEmpresa, int idItemEstoque)
        {
            // The condition on pit.INTEGRATION_TYPE in the WHERE clause means only rows with a
            // matching type 3 integration are returned. IntegraEcommerce is read from the stored
            // INTEGRADO flag.
            string query = @"   select
                                pii.ID_ITEM_INTEGRADO   as IdItemIntegrado,
	                            pii.EMPRESA             as Empresa,
	                            pii.REVENDA             as Revenda,
	                            pii.INTEGRACAO          as IdIntegracao,
	                            pit.INTEGRATION_TYPE    as IntegrationType,
	                            pii.INTEGRADO           as IntegraEcommerce
                            from
	                            PEC_ITENS_INTEGRADOS pii
                            left join PEC_INTEGRACOES pit 
                                on (pii.EMPRESA = pit.EMPRESA
	                                and pii.REVENDA = pit.REVENDA
	                                and pii.INTEGRACAO = pit.ID_INTEGRACAO)
                            where
	                            pii.EMPRESA = :idEmpresa
	                            and pii.REVENDA = :revenda
	                            and pit.INTEGRATION_TYPE = 3
	                            and pii.ITEM_ESTOQUE = :idItemEstoque";

            return DbContext.QueryFirst<PecItemEstoqueVolumeItemModel>(query, new { revenda, idEmpresa, idItemEstoque});
        }

        public void AtualizaPecItemRevenda(int idEmpresa, int revenda, int itemEstoque)
        {
            // Both the last-change date and the stock-changed date are set to the same current
            // time. Zero affected rows raises an ArgumentException.
            string query = @"   update  PEC_ITEM_REVENDA 
                            set     DTA_ULT_ALTERACAO       = :dtaUltAlteracao, 
                                    DTA_ESTOQUE_ALTERADO    = :dtaEstoqueAlterado      
                            where   REVENDA                 = :revenda
                            and     EMPRESA                 = :idEmpresa
                            and     ITEM_ESTOQUE            = :itemEstoque
                    ";

            var result = DbContext.Execute(query, new
            {
                revenda,
                idEmpresa,
                itemEstoque,
                dtaUltAlteracao = DateTime.Now,
                dtaEstoqueAlterado = DateTime.Now
            });

            if (result == 0)
            {
                throw new ArgumentException("Erro ao atualizar PecItemRevenda");
            }
        }

        public void AtualizaPecItensIntegrados(int idEmpresa, int revenda, PecItemEstoqueVolumeItemModel item, char integraEcommerce)
        {

            // The row is matched by id, item, company and revenda together, and both the flag and
            // DTA_ALTERACAO are rewritten. Zero affected rows raises an exception, which the
            // caller turns into a failed result.
            string query = @"   update
	                            PEC_ITENS_INTEGRADOS
                            set
	                            INTEGRADO = :integraEcommerce,
                                DTA_ALTERACAO = :dtaUltAlteracao
                            where
	                            ID_ITEM_INTEGRADO = :IdItemIntegrado
	                            and ITEM_ESTOQUE = :ItemEstoque
	                            and EMPRESA = :idEmpresa
	                            and REVENDA = :revenda";

            var result = DbContext.Execute(query, new
            {
                item.IdIntegracao,
                integraEcommerce,
                item.ItemEstoque,
                item.IdItemIntegrado,
                dtaUltAlteracao = DateTime.Now,
                idEmpresa,
                revenda
            });

            if (result == 0)
            {
                throw new ArgumentException("Erro ao atualizar PecItensIntegrados");
            }

        }

        public void InserePecItensIntegrados(int idEmpresa, int revenda, int idItemIntegrado, PecItemEstoqueVolumeItemModel item, char integraEcommerce)
        {
            // DTA_ALTERACAO is set to the current time. An insert that reports zero rows raises an
            // exception.
            string query = @"insert 
                            into PEC_ITENS_INTEGRADOS ( ID_ITEM_INTEGRADO,
                                                        INTEGRACAO, 
                                                        INTEGRADO, 
                                                        ITEM_ESTOQUE,
                                                        DTA_ALTERACAO,
                                                        EMPRESA,
                                                        REVENDA)
                            values (:idItemIntegrado,
                                    :IdIntegracao,
                                    :integraEcommerce,
                                    :ItemEstoque,
                                    :dtaUltAlteracao,
                                    :idEmpresa,
                                    :revenda)";

            var result = DbContext.Execute(query, new
            {
                idItemIntegrado,
                item.IdIntegracao,
                integraEcommerce, 
                item.ItemEstoque,
                dtaUltAlteracao = DateTime.Now,
                idEmpresa,
                revenda
            });

            if (result == 0)
            {
                throw new ArgumentException("Erro ao inserir PecItensIntegrados");
            }

        }

        public void AtualizaPecItemEstoque(int idEmpresa, PecItemEstoqueVolumeItemModel item)
        {
            string query = @"   update  PEC_ITEM_ESTOQUE
                            set     DTA_ALTER_ECOMMERCE         = :dtaAlterEcommerce,
                                    DTA_ALTER_PRECO_ECOMMERCE   = :dtaAlterPrecoEcommerce,
                                    LARGURA_ITEM                = :larguraItem,
                                    ALTURA_ITEM                 = :alturaItem,
                                    COMPRIMENTO_ITEM            = :comprimentoItem
                            where   EMPRESA                     = :idEmpresa
                            and     ITEM_ESTOQUE                = :ItemEstoque
                    ";

            // Null dimensions are written as 0 rather than NULL. For example, LarguraItem null and
            // AlturaItem 15 store width 0 and height 15. Both e-commerce dates get the current
            // time.
            var result = DbContext.Execute(query, new
            {
                idEmpresa,
                item.ItemEstoque,
                dtaAlterEcommerce = DateTime.Now,
                dtaAlterPrecoEcommerce = DateTime.Now,
                larguraItem = item.LarguraItem == null ? (long?)0 : item.LarguraItem,
                alturaItem = item.AlturaItem == null ? (long?)0 : item.AlturaItem,
                comprimentoItem = item.ComprimentoItem == null ? (long?)0 : item.ComprimentoItem,
            });

            if (result == 0)
            {
                throw new ArgumentException("Erro ao atualizar data do PecItemEstoque");
            }
        }

        private void InsereFormaDePagamento(int empresa, int revenda, long contato, int condicaoPagamento, double valor)
        {
            // Stored in ORIGEM for the payment row inserted below.
            const char tipoVenda = 'P';

            string query = @"INSERT
						INTO
						OFI_FORMA_PAGAMENTO (	EMPRESA,
												REVENDA,
												CONTATO,
												CONTADOR,
												CONDICAO,
												NRO_DIAS,
												VALOR,
												ORIGEM,
												PERCENTUAL,
												DATA_VENCIMENTO)
					VALUES (:empresa,
							:revenda,
							:contato,
							:contador,
							:condicaoPagamento,
							:dias,
							:valor,
							:origem,
							:percentual,
							:vencimento)
                ";

            // Always a single installment: contador 1, one day, 100 percent of the given value,
            // due now. A contact that already has a row with contador 1 is not expected here,
            // because the caller inserts only when no payments exist.
            var result = DbContext.Execute(query, new
            {
                empresa,
                revenda,
                contato,
                contador = 1,
                condicaoPagamento,
                dias = 1,
                valor,
                origem = tipoVenda,
                percentual = 100d,
                vencimento = DateTime.Now
            });

            if (result == 0)
            {
                throw new ArgumentException("Erro ao inserir condição de pagamento");
            }
        }

        private int GetCondicaoPagamento(int Empresa, int Revenda)
        {
            // The payment condition comes from CONDICAO_PGTO_LINXIO in PEC_PARAMETRO for the
            // company and revenda.
            string query = @"SELECT CONDICAO_PGTO_LINXIO from PEC_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda";

            return DbContext.ExecuteScalar<int>(query, new { Empresa, Revenda });
        }

    }
}
