/*
 * Builds and issues the invoice that sends a dealer's defective warranty parts back to the maker.
 * RetornaRegistrosSGPecasDefeituosas loads the parts of the chosen SGs into two lists: every part,
 * plus a copy of each part flagged as a set. ExcluiRegistroSgPecasDefeituosas trims those lists.
 * ValidaGeraNotaFiscalRemessaPecaDefeituosa resolves the receiving customer for the chosen
 * destination. GeraNotaFiscalRemessaPecaDefeituosa then takes the list, customer and certificate
 * date back in a model and writes the whole invoice in one transaction. It relies on three private
 * helpers that must share that transaction and the invoice key (contact, "DL" series, transaction
 * type).
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Data access goes through the DbContext of BaseModulo. Both constructors only hand their
    /// argument, or nothing, to the base.
    /// </summary>
    public class RennotiaRemessaPecasDefeituosasModulo : BaseModulo
    {
        public RennotiaRemessaPecasDefeituosasModulo() : base() { }
        public RennotiaRemessaPecasDefeituosasModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Returns a result whose two lists are always instantiated, so callers can iterate them
        /// without null checks even on the early return.
        /// </summary>
        public RetornaPecasDefeituosasSGResult RetornaRegistrosSGPecasDefeituosas(ConsultaRemessaPecasDefeituosasModel request)
        {
            RetornaPecasDefeituosasSGResult retorno = new RetornaPecasDefeituosasSGResult
            {
                PecasDefeituosas = new List<RetornaPecasDefeituosasSGModel>(),
                PecasDefeituosasRemessaAntecipada = new List<RetornaPecasDefeituosasSGModel>()
            };

            // A missing request or a blank SG selection yields the empty result without touching
            // the database. An SG selection that matches no rows throws below instead.
            if (request == null || String.IsNullOrWhiteSpace(request.NumeroSgSelecionadas))
            {
                return retorno;
            }

            // Only parts with situation 3 and sending situation 1 of the given company and dealer
            // are read. They are joined to their stock item for the public code, description,
            // fiscal position, unit, EAN codes and exit tax code. The department comes from the
            // owning contact through a correlated subquery. Rows are sorted by OS and then by SG,
            // and that order is kept in both lists.
            string sql = @" SELECT 
						PD.EMPRESA Empresa,
						PD.REVENDA Revenda,
						PD.CONTATO Contato,
						PD.NRO_SG NroSg,
						PD.ITEM_ESTOQUE ItemEstoque,
						PD.QUANTIDADE Quantidade,
						PD.PRC_UNITARIO PrcUnitario,
						PD.VAL_IPI ValIpi,
						PD.SITUACAO Situacao,
						PD.DEFEITO Defeito,
						PD.FORNECEDOR Fornecedor,
						PD.TIPO_GARANTIA TipoGarantia,
						PD.CODIGO_TRIBUTACAO CodigoTributacao,
						PD.DTA_VENDA DtaVenda,
						PD.DTA_CERTIFICADO_GAR DtaCertificadoGar,
						PD.NRO_OS NroOs,
						PD.SITUACAO_ENVIO SituacaoEnvio,
						PD.CONTATO_NOTA_REC ContatoNotaRec,
						PD.CONTATO_NOTA_REM ContatoNotaRem,
						PD.CONJUNTO Conjunto,
						PD.MENSAGEM_CONJUNTO MensagemConjunto,
						PD.VAL_BASE_ICMS_RETIDO ValBaseIcmsRetido,
						PD.VAL_ICMS_RETIDO ValIcmsRetido,
						PD.SOMA_ICMS_RETIDO SomaIcmsRetido,
						PD.DESCRICAO Descricao,
                        IE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                        IE.DES_ITEM_ESTOQUE DesItemEstoque,
                        IE.CODIGO_TRIBUTACAO_S CodigoTributacaoS, 
                        IE.POSICAO_FISCAL PosicaoFiscal,
                        IE.UNIDADE_MEDIDA UnidadeMedida, 
                        IE.COD_EAN_GTIN CodEanGtin, 
                        IE.COD_EAN_TRIB_GTIN CodEanTribGtin, 
                            (select DEPARTAMENTO
                               from CAC_CONTATO
                              where EMPRESA = PD.EMPRESA
                                and REVENDA = PD.REVENDA
                                and CONTATO = PD.CONTATO) Departamento
                        from OFI_PECA_DEFEITUOSA PD, PEC_ITEM_ESTOQUE IE
                       where PD.EMPRESA = :Empresa
                         and PD.REVENDA = :Revenda
                         and PD.SITUACAO = 3
                         and PD.SITUACAO_ENVIO = 1
                         and IE.EMPRESA = PD.EMPRESA
                         and IE.ITEM_ESTOQUE = PD.ITEM_ESTOQUE
                         and PD.NRO_SG in ( " + CNPUtils.RetornaFiltroStringParaIn(request.NumeroSgSelecionadas) + @" )
                    order by PD.NRO_OS, PD.NRO_SG";

            // The :Empresa and :Revenda placeholders are bound from the request object's own
            // properties, so the request must carry those two values.
            var listaSgPecasDefeituosas = DbContext.ObterLista<RetornaPecasDefeituosasSGModel>(sql, parameters: request);

            // Raised with code 412 when the selected SGs have no sendable parts, so the caller can
            // tell this case apart from an empty selection.
            if (!listaSgPecasDefeituosas.Any())
            {
                throw new BeltaroException("Não existe SGs disponíveis para realizar a Remessa de peças.", null, 412);
            }
            foreach (var item in listaSgPecasDefeituosas)
            {
                // The main-list copy carries the identifying, fiscal and price fields only. IPI,
                // retained ICMS and the set message are not copied here; they appear only on the
                // anticipated-remittance copy built below.
                RetornaPecasDefeituosasSGModel retornoPecasDefeituosas = new RetornaPecasDefeituosasSGModel();
                retornoPecasDefeituosas.NroOs = item.NroOs;
                retornoPecasDefeituosas.ItemEstoquePub = item.ItemEstoquePub;
                retornoPecasDefeituosas.DesItemEstoque = item.DesItemEstoque;
                retornoPecasDefeituosas.Quantidade = item.Quantidade;
                retornoPecasDefeituosas.PrcUnitario = item.PrcUnitario;
                retornoPecasDefeituosas.NroSg = item.NroSg;
                retornoPecasDefeituosas.Contato = item.Contato;
                retornoPecasDefeituosas.ItemEstoque = item.ItemEstoque;
                retornoPecasDefeituosas.Situacao = item.Situacao;
                retornoPecasDefeituosas.Departamento = item.Departamento;
                retornoPecasDefeituosas.Conjunto = item.Conjunto;
                retornoPecasDefeituosas.PosicaoFiscal = item.PosicaoFiscal;
                retornoPecasDefeituosas.UnidadeMedida = item.UnidadeMedida;
                retornoPecasDefeituosas.CodEanGtin = item.CodEanGtin;
                retornoPecasDefeituosas.CodEanTribGtin = item.CodEanTribGtin;
                // The part's own tax code wins. When it is null, the stock item's exit tax code is
                // used. For example, a part with no code and a stock item with exit code 60 goes
                // out with 60.
                if (item.CodigoTributacao.HasValue)
                {
                    retornoPecasDefeituosas.CodigoTributacao = item.CodigoTributacao;
                }
                else
                {
                    retornoPecasDefeituosas.CodigoTributacao = item.CodigoTributacaoS;
                }

                retorno.PecasDefeituosas.Add(retornoPecasDefeituosas);

                // A part flagged 'S' as a set is added a second time to the anticipated-remittance
                // list. That copy always takes the stock item's exit tax code and also carries
                // IPI, retained ICMS values and the set message.
                if (item.Conjunto == 'S')
                {
                    RetornaPecasDefeituosasSGModel modeloRetornoRemessaAntecipada = new RetornaPecasDefeituosasSGModel
                    {
                        ItemEstoquePub = item.ItemEstoquePub,
                        DesItemEstoque = item.DesItemEstoque,
                        NroOs = item.NroOs,
                        Conjunto = item.Conjunto,
                        Quantidade = item.Quantidade,
                        PrcUnitario = item.PrcUnitario,
                        ValIpi = item.ValIpi,
                        CodigoTributacao = item.CodigoTributacaoS,
                        ItemEstoque = item.ItemEstoque,
                        Departamento = item.Departamento,
                        MensagemConjunto = item.MensagemConjunto,
                        ValBaseIcmsRetido = item.ValBaseIcmsRetido,
                        ValIcmsRetido = item.ValIcmsRetido,
                        SomaIcmsRetido = item.SomaIcmsRetido,
                        PosicaoFiscal = item.PosicaoFiscal,
                        UnidadeMedida = item.UnidadeMedida,
                        CodEanGtin = item.CodEanGtin,
                        CodEanTribGtin = item.CodEanTribGtin,
                        Situacao = item.Situacao,
                        NroSg = item.NroSg
                    };

                    retorno.PecasDefeituosasRemessaAntecipada.Add(modeloRetornoRemessaAntecipada);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Validates the chosen destination and returns the customer that will receive the invoice,
        /// with the certificate date set to now. It writes nothing to the database.
        /// </summary>
        public InicializaModalGeracaoNotaFiscalPecasDefeituosas ValidaGeraNotaFiscalRemessaPecaDefeituosa(ValidaGeraNotaFiscalRemessaPecaDefeituosaModel model)
        {
            var retorno = new InicializaModalGeracaoNotaFiscalPecasDefeituosas();
            // The database kind is reduced to a flag passed to the trim helper in each parameter
            // check below.
            var tipoBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            RennotiaParametroModel parametroRENNOTIA = null;
            // A null destination throws at once, before the parameters are read.
            if (model.Situacao == null)
            {
                throw new BeltaroException("É necessário selecionar para onde as peças serão devolvidas.", null, 412);
            }

            var rennotiaParametroModulo = new RENNOTIAParametroModulo();

            RennotiaParametroBaseModel parametroRENNOTIAModel = new RennotiaParametroBaseModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda
            };

            // The parameters are read for the model's company and dealer without a transaction.
            parametroRENNOTIA = rennotiaParametroModulo.ObterRegistroRennotiaParametro(parametroRENNOTIAModel, null);

            // Destinations 0 to 3 each require their own supplier field in the parameters to be
            // non-blank after trimming. Otherwise a 412 error names the missing destination.
            // Destination 4 and any other value skip these checks.
            if (model.Situacao == 0)
            {
                if (String.IsNullOrEmpty(CNPUtils.Trim(parametroRENNOTIA.FornecedorJuizDeFora.ToString(), tipoBanco == "ORACLE")))
                {
                    throw new BeltaroException("Cliente referente a devolução para Juiz de Fora não informado nos parâmetros da IxraFen.", null, 412);
                }
            }

            if (model.Situacao == 1)
            {
                if (String.IsNullOrEmpty(CNPUtils.Trim(parametroRENNOTIA.FornecedorCampinas.ToString(), tipoBanco == "ORACLE")))
                {
                    throw new BeltaroException("Cliente referente a devolução para Campinas não informado nos parâmetros da IxraFen.", null, 412);
                }
            }

            if (model.Situacao == 2)
            {
                if (String.IsNullOrEmpty(CNPUtils.Trim(parametroRENNOTIA.FornecedorCampinasVans.ToString(), tipoBanco == "ORACLE")))
                {
                    throw new BeltaroException("Cliente referente a devolução para Campinas não informado nos parâmetros da IxraFen.", null, 412);
                }
            }

            if (model.Situacao == 3)
            {
                if (String.IsNullOrEmpty(CNPUtils.Trim(parametroRENNOTIA.FornecedorSaoBernardo.ToString(), tipoBanco == "ORACLE")))
                {
                    throw new BeltaroException("Cliente referente a devolução para São Bernardo do Campo não informado nos parâmetros da IxraFen.", null, 412);
                }
            }

            // Destinations 0 to 3 take the supplier field just validated. Destination 4 takes the
            // dealer's own customer. Any other value leaves Cliente at its default.
            if (model.Situacao == 0)
            {
                retorno.Cliente = parametroRENNOTIA.FornecedorJuizDeFora;
            }
            else if (model.Situacao == 1)
            {
                retorno.Cliente = parametroRENNOTIA.FornecedorCampinas;
            }
            else if (model.Situacao == 2)
            {
                retorno.Cliente = parametroRENNOTIA.FornecedorCampinasVans;
            }
            else if (model.Situacao == 3)
            {
                retorno.Cliente = parametroRENNOTIA.FornecedorSaoBernardo;
            }
            else if (model.Situacao == 4)
            {
                // Only this branch looks up the dealer record; its customer is used as the invoice
                // receiver.
                var revendaModulo = new GerRevendaModulo();
                retorno.Cliente = revendaModulo.ObterRevendaCliente(model.Empresa, model.Revenda);
            }


            // This timestamp is what GeraNotaFiscalRemessaPecaDefeituosa later writes as the
            // warranty certificate date of every sent part, via the model.
            retorno.DataCertificado = DateTime.Now;

            return retorno;
        }

        /// <summary>
        /// Generates the remittance invoice ("DL" series) of the defective parts sent back to the maker, in one
        /// transaction: a new contact and attendance for the remittance, the operations, the invoice header, one
        /// free-description item per part (and its IPI line), the totals, payment and cashier entry; the parts
        /// are then marked as sent with the invoice contact. It returns the number of the invoice contact.
        /// </summary>
        public string GeraNotaFiscalRemessaPecaDefeituosa(GeraNotaFiscalRemessaPecaDefeituosaModel model, IOfiParametroModulo iOfiParametroModulo, IOfiAtendimentoModulo iOfiAtendimentoModulo, IOfiFormaPagamentoModulo iOfiFormaPagamentoModulo)
        {
            // Checked before the transaction is opened, so an empty part list leaves nothing to
            // roll back.
            if (model.InfoPecas?.PecasDefeituosas == null || !model.InfoPecas.PecasDefeituosas.Any())
            {
                throw new BeltaroException("Não existe SGs disponíveis para realizar a Remessa de peças.", null, 412);
            }

            // Every write below takes this transaction. Any exception rolls it all back, including
            // the new contact and the operation numbers drawn from the counters.
            IDbTransaction transaction = DbContext.BeginTrasaction();

            try
            {
                var funcoesGerais = new FuncoesGerais(DbContext);
                // The workshop parameters supply the transaction type, contact type, subtype, form
                // and traffic origin for the new contact.
                var ofiParametro = iOfiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel { Empresa = model.Empresa, Revenda = model.Revenda }, transaction);

                // The remittance goes out under the workshop's warranty-sending transaction type.
                var infoFiscal = new InformacoesFiscaisModel
                {
                    TipoTransacao = ofiParametro.TipoTransacaoEnvGar,
                    FatOperacao = funcoesGerais.BuscaProximoNumeroTran(model.Empresa, model.Revenda, "FAT_OPERACAO", "OPERACAO", 1, "", 0, transaction),
                    CondicaoPagamento = model.CondicaoPagamento
                };
                // Two separate counters are drawn in the same transaction: one for the billing
                // operation above and one for the general operation here. Both records are created
                // further down with these numbers.
                long operacao = funcoesGerais.BuscaProximoNumeroTran(model.Empresa, model.Revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0, transaction);

                // The new contact number doubles as the invoice number of the "DL" series with Contador 0.
                long contato = new FuncoesGeraisVeiculoModulo(DbContext).NovoContatoTran(model.Empresa, model.Revenda, "F", "REMESSA DE PEÇAS DEFEITUOSAS", "P", "O",
                    model.DepartamentoSelecionado, ofiParametro.TipoContato, ofiParametro.SubTipoContato, model.Usuario, model.Usuario, model.Cliente,
                    ofiParametro.FormaContato, ofiParametro.OrigemTrafego, conexao: transaction);

                // The attendance is tied to the new contact with the model's customer as both
                // issuing and billing customer. Its origin 'O' and situation 9 are written as they
                // stand.
                iOfiAtendimentoModulo.InserirOfiAtendimento(new OfiAtendimento
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Contato = contato,
                    Origem = 'O',
                    Situacao = 9,
                    Usuario = model.Usuario,
                    BrirazoSolicitacao = 1,
                    ClienteEmissaoNf = model.Cliente,
                    ClienteFaturamento = model.Cliente,
                    DtaAgendamento = DateTime.Now
                }, transaction);

                new GerOperacaoModulo(DbContext).CriaRegistroGerOperacao(new GerOperacaoModel
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Operacao = operacao,
                    DtaOperacao = DateTime.Now,
                    DesOperacao = "REMESSA PECAS DEFEITUOSAS",
                    Usuario = model.Usuario
                }, transaction);

                new FatOperacaoModulo(DbContext).CriaRegistroFatOperacao(new FatOperacaoModel
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Operacao = infoFiscal.FatOperacao,
                    DtaOperacao = DateTime.Now
                }, transaction);

                // The additional data typed in the modal sit under the parts' contact; they are copied to the
                // invoice contact and bring freight, insurance and charges into the invoice.
                decimal? valFrete = 0;
                decimal? valSeguro = 0;
                decimal? valEncargos = 0;
                // Freight, insurance and charges stay 0 unless the additional-data modal was
                // opened and the helper finds data with a carrier. The data are looked up under
                // the first part's contact, so the parts are expected to share that contact.
                if (model.AbriuModalInfoAdicional)
                {
                    RealizaOperacoesFatDadoAdicionalConsultaPecasRennotia(model, model.InfoPecas.PecasDefeituosas[0].Contato, contato, ref valFrete, ref valSeguro, ref valEncargos, transaction);
                }

                // The invoice header is created with zero totals. The totals are written
                // afterwards by AtualizaTabelasParaRemessaPecasRennotia, once every item line is
                // in.
                new FatMovimentoCapaModulo(DbContext).CriaRegistroFatMovimentoCapa(new FatMovimentoCapaDadosModel
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    TipoTransacao = infoFiscal.TipoTransacao,
                    NumeroNotaFiscal = contato,
                    SerieNotaFiscal = "DL",
                    Contador = 0,
                    DtaEntradaSaida = DateTime.Now,
                    DtaDocumento = DateTime.Now,
                    Modalidade = 'L',
                    Status = 'A',
                    ViaTransporte = 1,
                    Fatoperacao = infoFiscal.FatOperacao,
                    Cliente = model.Cliente,
                    Departamento = model.DepartamentoSelecionado,
                    Operacao = operacao,
                    Usuario = model.Usuario,
                    Contato = contato,
                    ValFrete = valFrete,
                    ValSeguro = valSeguro,
                    ValEncargosFinanceiros = valEncargos,
                    Cancelar = 'C',
                    IntegracaoLivroFiscal = 'S',
                    IntegraSpedPisCofins = 'S'
                }, transaction);

                // The dealer's state is read once and used in every item's CFO lookup.
                var uf = new GerRevendaModulo(DbContext).ObterUF(model.Empresa, model.Revenda, transaction);
                decimal? totalMercadoria = 0;
                // The invoice total starts from the additional charges; each part then adds its
                // goods value and IPI. For example, freight 10 plus insurance 5 gives 15, and a
                // part of 2 at 50 with IPI 8 brings it to 123.
                decimal? vlrTotal = valFrete.GetValueOrDefault() + valSeguro.GetValueOrDefault() + valEncargos.GetValueOrDefault();
                // Shared item-line counter. It is passed by ref, so the helper can advance it when
                // it writes an IPI line.
                int ordem = 1;

                foreach (var item in model.InfoPecas.PecasDefeituosas)
                {
                    string codBenefFiscal = "";
                    // The tax code is resolved per part from the transaction type, the part's tax
                    // code (0 when null) and the customer. The resolved code and the CFO below are
                    // stored in infoFiscal, which the helper reads for this part's lines.
                    infoFiscal.CodTributacao = funcoesGerais.RetornaCodTributacao(model.Empresa, model.Revenda, infoFiscal.TipoTransacao, item.CodigoTributacao.GetValueOrDefault(), ref codBenefFiscal, model.Cliente, default, 0, transaction);
                    // A non-positive CFO aborts the whole invoice with the part's public code in
                    // the message, and the transaction is rolled back.
                    infoFiscal.CodOperacaoFiscal = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(model.Empresa, model.Revenda, uf, infoFiscal.TipoTransacao, model.Cliente, infoFiscal.CodTributacao, "P", "", item.PosicaoFiscal);
                    if (infoFiscal.CodOperacaoFiscal <= 0)
                    {
                        throw new BeltaroException($"CFO não cadastrado para o item [{item.ItemEstoquePub}].", null, 412);
                    }

                    RealizaOperacoesFatMovDescLivreConsultaPecasRennotia(model, item, contato, infoFiscal, ref ordem, transaction);
                    // Moves past the line just written. With an IPI part first, that part's item
                    // line gets Contador 1, its IPI line gets Ordem 2, and the next part starts at
                    // 3.
                    ordem++;

                    // Quantity times unit price, so the goods total excludes IPI and the
                    // additional charges.
                    totalMercadoria += (decimal)(item.Quantidade * item.PrcUnitario);
                    // ValIpi is added once per part as a whole amount, not multiplied by quantity.
                    // A null IPI adds nothing.
                    vlrTotal += (decimal)(item.Quantidade * item.PrcUnitario) + (decimal)item.ValIpi.GetValueOrDefault();

                    // codes made out: no file shows them; set to the database's values (SITUACAO_ENVIO '2' = sent)
                    DbContext.Execute(@"UPDATE OFI_PECA_DEFEITUOSA
                                           SET SITUACAO_ENVIO = :SituacaoEnvio,
                                               CONTATO_NOTA_REM = :ContatoNotaRem,
                                               DTA_CERTIFICADO_GAR = :DtaCertificadoGar
                                         WHERE EMPRESA = :Empresa
                                           AND REVENDA = :Revenda
                                           AND CONTATO = :Contato
                                           AND NRO_SG = :NroSg
                                           AND ITEM_ESTOQUE = :ItemEstoque",
                        new
                        {
                            SituacaoEnvio = '2',
                            ContatoNotaRem = contato,
                            DtaCertificadoGar = model.DataCertificado,
                            Empresa = model.Empresa,
                            Revenda = model.Revenda,
                            item.Contato,
                            item.NroSg,
                            item.ItemEstoque
                        }, transaction);
                }

                // Runs only after every item line exists, so the header totals, payment and
                // cashier entry all see the final values.
                AtualizaTabelasParaRemessaPecasRennotia(iOfiFormaPagamentoModulo, model, infoFiscal, contato, vlrTotal, totalMercadoria, transaction);

                // Nothing is committed until the parts are marked as sent and all invoice tables
                // are written.
                DbContext.CommitTransaction(transaction);

                return contato.ToString();
            }
            catch
            {
                // Rolls back and rethrows the original exception unchanged, so validation errors
                // with code 412 reach the caller as raised.
                DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        /// <summary>
        /// True when at least one entry is not a set, meaning its set flag is null or a space. An
        /// empty list gives false.
        /// </summary>
        public static bool ExistePecaDefeituosa(List<RetornaPecasDefeituosasSGModel> InfoPecas)
        {
            return InfoPecas.Exists(item => item.Conjunto == null || item.Conjunto == ' ');
        }
        /// <summary>
        /// Removes every entry with the given public code from both lists, across all SGs. It skips
        /// a list that is null and returns the same instance it was given, now modified.
        /// </summary>
        public RetornaPecasDefeituosasSGResult ExcluiRegistroSgPecasDefeituosas(RetornaPecasDefeituosasSGResult listaItens, string codItemASerExcluido)
        {
            listaItens.PecasDefeituosas?.RemoveAll(item => item.ItemEstoquePub == codItemASerExcluido);
            listaItens.PecasDefeituosasRemessaAntecipada?.RemoveAll(item => item.ItemEstoquePub == codItemASerExcluido);

            return listaItens;
        }

        /// <summary>
        /// Deve ser chamado no modulo onde gerencia o processo de geração da nota de remessa de peças defeituosas das concessionárias para as RENNOTIA.<br />
        /// Realiza a consulta dos dados adicionais da nota e, caso encontrar, realiza as operações de insert.<br />
        /// </summary>
        private void RealizaOperacoesFatDadoAdicionalConsultaPecasRennotia(GeraNotaFiscalRemessaPecaDefeituosaModel model, long contatoItemOriginal, long ContatoAtualizacao, ref decimal? valFrete, ref decimal? valSeguro, ref decimal? valEncargos, IDbTransaction transaction = null)
        {
            // Only the additional data stored under the original contact with origin 'L' are
            // considered.
            var fatDadoAdicionalModulo = new FatDadoAdicionalModulo(DbContext);
            var fatDadoAdicionalModel = fatDadoAdicionalModulo.ObterRegistroFatDadoAdicional(new FatDadoAdicionalBaseModel
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = contatoItemOriginal,
                Origem = 'L'
            }, transaction);

            // No data found, or data without a carrier, leaves the caller's freight, insurance and
            // charges at their initial values and copies nothing.
            if (fatDadoAdicionalModel != null)
            {
                // With a carrier present, the three values are handed back through the ref
                // parameters. The full record is then duplicated under the invoice contact, so the
                // invoice carries the same transport details.
                if (fatDadoAdicionalModel.Transportador != null)
                {
                    valFrete = fatDadoAdicionalModel.ValFrete;
                    valSeguro = fatDadoAdicionalModel.ValSeguro;
                    valEncargos = fatDadoAdicionalModel.ValEncargosFinanceiros;

                    var fatDadoAdicionalNovoModel = new FatDadoAdicionalModel
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Contato = ContatoAtualizacao,
                        Origem = 'L',
                        ViaTransporte = fatDadoAdicionalModel.ViaTransporte,
                        ObservacaoPadrao = fatDadoAdicionalModel.ObservacaoPadrao,
                        Transportador = fatDadoAdicionalModel.Transportador,
                        PlacaTransportador = fatDadoAdicionalModel.PlacaTransportador,
                        FretePorConta = fatDadoAdicionalModel.FretePorConta,
                        ValFrete = fatDadoAdicionalModel.ValFrete,
                        ValSeguro = fatDadoAdicionalModel.ValSeguro,
                        ValEncargosFinanceiros = fatDadoAdicionalModel.ValEncargosFinanceiros,
                        ObservacaoCapaNota = fatDadoAdicionalModel.ObservacaoCapaNota,
                        Sinistro = fatDadoAdicionalModel.Sinistro,
                        PlacaSinistro = fatDadoAdicionalModel.PlacaSinistro,
                        QtdVolumes = fatDadoAdicionalModel.QtdVolumes,
                        Numero = fatDadoAdicionalModel.Numero,
                        PesoBruto = fatDadoAdicionalModel.PesoBruto,
                        PesoLiquido = fatDadoAdicionalModel.PesoLiquido,
                        EspecieVolume = fatDadoAdicionalModel.EspecieVolume,
                        Marca = fatDadoAdicionalModel.Marca,
                        ObservacaoAlterada = fatDadoAdicionalModel.ObservacaoAlterada,
                        DtaVenSeguro = fatDadoAdicionalModel.DtaVenSeguro,
                        DtaVenLicenciament = fatDadoAdicionalModel.DtaVenLicenciament,
                        PeriodicidadeTroca = fatDadoAdicionalModel.PeriodicidadeTroca,
                        PrazoFinanciamento = fatDadoAdicionalModel.PrazoFinanciamento
                    };

                    fatDadoAdicionalModulo.CriaRegistroFatDadoAdicional(fatDadoAdicionalNovoModel, transaction);
                }
            }
        }

        /// <summary>
        /// Deve ser chamado no modulo onde gerencia o processo de geração da nota de remessa de peças defeituosas das concessionárias para as RENNOTIA.<br />
        /// Realiza o insert do item na tabela Faturamento.fatMovimentoDescLivre e, havendo IPI, insere também o item com o valor do IPI.
        /// </summary>
        private void RealizaOperacoesFatMovDescLivreConsultaPecasRennotia(GeraNotaFiscalRemessaPecaDefeituosaModel model, RetornaPecasDefeituosasSGModel item, long contato, InformacoesFiscaisModel infoFiscal, ref int ordem, IDbTransaction transaction = null)
        {
            // Item line of the part: Contador takes the current ordem, and the value is quantity
            // times unit price without IPI. The fiscal codes come from infoFiscal, as the caller
            // resolved them for this same part.
            var fatMovimentoDescLivre = new FatMovimentoDescLivreModel
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                TipoTransacao = infoFiscal.TipoTransacao,
                NumeroNotaFiscal = contato,
                SerieNotaFiscal = "DL",
                Contador = ordem,
                CodigoItem = item.ItemEstoquePub,
                Descricao = item.DesItemEstoque,
                Quantidade = item.Quantidade,
                ValTotalNotaItem = (decimal)(item.Quantidade * item.PrcUnitario),
                CodfiscalOperacao = infoFiscal.CodOperacaoFiscal,
                CodigoTributacao = infoFiscal.CodTributacao,
                PosicaoFiscal = item.PosicaoFiscal,
                Tipo = 'I',
                IncideIrrf = 'N',
                UnidadeMedida = item.UnidadeMedida,
                CodEanGtin = item.CodEanGtin,
                CodEanTribGtin = item.CodEanTribGtin
            };

            // Decided by the first entry of the anticipated-remittance list alone. When that entry
            // is a set, every part written to this invoice gets its own retained ICMS base and
            // value, whether or not that part is a set.
            if (model.InfoPecas.PecasDefeituosasRemessaAntecipada != null && model.InfoPecas.PecasDefeituosasRemessaAntecipada.Any())
            {
                if (model.InfoPecas.PecasDefeituosasRemessaAntecipada[0].Conjunto == 'S')
                {
                    fatMovimentoDescLivre.ValBaseIcmRetido = item.ValBaseIcmsRetido;
                    fatMovimentoDescLivre.ValIcmsRetido = item.ValIcmsRetido;
                }
            }

            new FatMovimentoDescLivreModulo().CriaRegistroFatMovimentoDescLivre(fatMovimentoDescLivre, transaction);

            // insercao item IPI
            if (item.ValIpi > 0)
            {
                // The IPI line takes the next ordem, and the caller's increment then moves past
                // it. For example, item at 1, IPI at 2, next part at 3.
                ordem++;

                // The IPI line has Contador 0 and its position in Ordem, a quantity of 1 and the
                // part's whole IPI as its value. It reuses the part's fiscal codes, position and
                // unit.
                var modelIPI = new FatMovimentoDescLivreModel
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    TipoTransacao = infoFiscal.TipoTransacao,
                    NumeroNotaFiscal = contato,
                    SerieNotaFiscal = "DL",
                    Contador = 0,
                    Ordem = ordem,
                    Descricao = "VALOR DO IPI",
                    Quantidade = 1,
                    ValTotalNotaItem = (decimal)(item.ValIpi).GetValueOrDefault(),
                    CodfiscalOperacao = infoFiscal.CodOperacaoFiscal,
                    CodigoTributacao = infoFiscal.CodTributacao,
                    PosicaoFiscal = item.PosicaoFiscal,
                    Tipo = 'I',
                    IncideIrrf = 'N',
                    UnidadeMedida = item.UnidadeMedida,
                    CodEanGtin = item.CodEanGtin,
                    CodEanTribGtin = item.CodEanTribGtin
                };

                new FatMovimentoDescLivreModulo().CriaRegistroFatMovimentoDescLivre(modelIPI, transaction);
            }



        }

        /// <summary>
        /// Closes the invoice after all item lines exist. It writes the header totals, a single
        /// payment and operation condition for the whole value, and the cashier entry for the
        /// invoice contact.
        /// </summary>
        private void AtualizaTabelasParaRemessaPecasRennotia(IOfiFormaPagamentoModulo iOfiFormaPagamentoModulo, GeraNotaFiscalRemessaPecaDefeituosaModel model, InformacoesFiscaisModel infoFiscal, long contato, decimal? vlrTotal, decimal? totalMercadoria, IDbTransaction transaction = null)
        {
            var fatMovimentoCapaModulo = new FatMovimentoCapaModulo(DbContext);

            // The header key must match the one used when the header was created: contact as
            // number, series "DL", the same transaction type and Contador 0.
            FatMovimentoCapaBaseModel fatMovimentoCapaModel = new FatMovimentoCapaBaseModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                NumeroNotaFiscal = contato,
                SerieNotaFiscal = "DL",
                TipoTransacao = infoFiscal.TipoTransacao,
                Contador = 0
            };
            // Null totals are written as 0.
            fatMovimentoCapaModulo.AlteraTotNotaFiscalemEMercadoriaFatMovimentoCapa(fatMovimentoCapaModel, vlrTotal.GetValueOrDefault(), totalMercadoria.GetValueOrDefault(), transaction);

            // A single payment for the full invoice value: 100 percent in 1 day under the model's
            // payment condition.
            var formaPagamentoModel = new OfiFormaPagamentoModel
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = contato,
                Contador = 0,
                Condicao = infoFiscal.CondicaoPagamento,
                NroDias = 1,
                Valor = vlrTotal.GetValueOrDefault(),
                Percentual = 100
            };
            iOfiFormaPagamentoModulo.CriaRegistroOfiFormaPagamento(formaPagamentoModel, transaction);

            // The billing operation drawn at the start gets one condition line holding the full
            // invoice value.
            var fatOperacaoCondicaoModel = new FatOperacaoCondicaoModel
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Operacao = infoFiscal.FatOperacao,
                Condicao = infoFiscal.CondicaoPagamento,
                Contador = 1,
                ValOperacaoCondicao = vlrTotal.GetValueOrDefault()
            };
            new FatOperacaoCondicaoModulo(DbContext).CriaRegistroFatOperacaoCondicao(fatOperacaoCondicaoModel, transaction);

            // The cashier is looked up for the user at this dealer, and 0 is used when none is
            // found. The entry is written with situation 'P' and with Sefaz sending marked 'N'.
            var fatFrenteCaixaModel = new FatFrenteCaixaModel
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = contato,
                Origem = 'L',
                Situacao = 'P',
                TipoOs = "G",
                TipoTransacao = infoFiscal.TipoTransacao,
                TipoOperacao = 'S',
                Seguradora = 'N',
                Caixa = new UsuariosModulo().BuscaCaixaUsuarioRevenda(model.Empresa, model.Revenda, model.Usuario).GetValueOrDefault(),
                EnviadoSefaz = 'N'
            };
            // Last write before the caller commits.
            new Faturamento.Modulos.FatFrenteCaixaModulo(DbContext).CriaRegistroFatFrenteCaixa(fatFrenteCaixaModel, transaction);
            return;
        }
    }
}
