/*
 * Turns an open note into an adjustment or reversal of a closed note that it references. The
 * request is rejected when a closed reversal of that note already exists, when the referenced note
 * is not closed, or when every item on it has already been returned. Otherwise the open note's
 * header is rebuilt from the referenced note, copying or zeroing fiscal totals by transaction
 * subtype, and saved. The open note's items are then deleted and recreated one per referenced
 * item, each creating or touching its item-revenda record. Quantities are reconciled last, and the
 * result enables the editing controls.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Faturamento;
using FatMovimentoItemModel = Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.Application.Faturamento.Modulo
{
    public partial class FatApplicationMovimentoCapaModulo : BaseModulo
    {
        #region [ Importa/Processa ]

        /// <summary>
        /// The request carries two identities: its own note fields (NumeroNotaFiscal,
        /// SerieNotaFiscal, TipoTransacao, Contador) name the open note being filled, and the
        /// NfReferencial* fields name the closed note being reversed. NfReferencialNota and
        /// NfReferencialContador must have values, because .Value on them throws
        /// InvalidOperationException when null. Every business rejection is raised as an exception
        /// with status code 412.
        /// </summary>
        public ImportaNotaAjusteEstornoResult ImportaNotaAjusteEstorno(BtnVerificaNfRequest request)
        {
            var result = new ImportaNotaAjusteEstornoResult();
            var pecItemRevendaModulo = new PecItemRevendaModulo();
            var fatMovimentoItemModulo = new FatMovimentoItemModulo();
            // edNota is the open note named by the request; it is mutated throughout the method
            // and persisted at the AlteraRegistroFatMovimentoCapa call.
            var edNota = new FatMovimentoCapaModulo().ObterRegistroFatMovimentoCapa(request);
            // The parameter record is only read when a new contact must be created, supplying its
            // type, subtype, form and traffic origin.
            var pecParamModel = new PecParametroModulo().ObterRegistroPecParametro(request.Empresa, request.Revenda);
            var pecItemEstoqueModulo = new PecItemEstoqueModulo();

            // dataHoraAtual comes from the database and stamps the item-revenda dates. dtaHoje
            // below is the local machine date with the time cut off and is used for the note's own
            // dates.
            var dataHoraAtual = new FuncoesGerais().DataHoraBD();
            // sSigla is never reassigned in this method; it is compared with the client's UF
            // before the tax block and passed to RetornaCFO for every item.
            var sSigla = "";

            var dtaHoje = DateTime.Now.Date;

            // Looks for a note already closed ('F') and flagged as an adjustment/reversal ('S')
            // that points at the same referenced number, series, transaction and counter, which
            // would mean this reference has been reversed before.
            var sqlConsultaNFAjusteEstorno = @"select NUMERO_NOTA_FISCAL NumeroNotaFiscal, SERIE_NOTA_FISCAL SerieNotaFiscal, TIPO_TRANSACAO TipoTransacao, 
                           DTA_ENTRADA_SAIDA DtaEntradaSaida
                      from FAT_MOVIMENTO_CAPA
                     where EMPRESA = :Empresa
                       and REVENDA = :Revenda
                       and NF_REFERENCIAL_NOTA = :NumeroNota
                       and NF_REFERENCIAL_SERIE = :NumeroSerie
                       and NF_REFERENCIAL_TRANSACAO = :Transacao
                       and NF_REFERENCIAL_CONTADOR = :Contador
                       and NF_AJUSTE_ESTORNO = 'S'
                       and STATUS = 'F' ";

            var propFatTipoTransacao = edNota.NfReferencialTransacao;

            // The code treats a null result as meaning that no such reversal exists.
            var objFatMovimentoItemModel =
                this.DbContext.Obter<ConsultaEstornoModel>(sqlConsultaNFAjusteEstorno,
                                                           new
                                                           {
                                                               request.Empresa,
                                                               request.Revenda,
                                                               NumeroNota = request.NfReferencialNota,
                                                               NumeroSerie = request.NfReferencialSerie,
                                                               Transacao = request.NfReferencialTransacao,
                                                               Contador = request.NfReferencialContador
                                                           });

            if (objFatMovimentoItemModel != null)
            {
                // The earlier reversal only blocks the import when the request itself is flagged
                // 'S'; with any other flag an existing reversal is ignored.
                if (request.NfAjusteEstorno == 'S')
                {
                    // The message names the earlier reversal by number, series, transaction type
                    // and entry/exit date so the user can locate it.
                    throw new BeltaroException(string.Format("Atenção! Nota Fiscal informada já foi estornada no SEFAZ pela N.F. nro.: [{0}] de Série: [{1}] Tipo de Transação: [{2}] do Dia: [{3}] !"
                                                            , objFatMovimentoItemModel.NumeroNotaFiscal
                                                            , objFatMovimentoItemModel.SerieNotaFiscal
                                                            , objFatMovimentoItemModel.TipoTransacao
                                                            , objFatMovimentoItemModel.DtaEntradaSaida)
                                             , statusCode: 412);

                }
            }

            var fatMovimentoCapaModulo = new FatMovimentoCapaModulo();

            // The trailing 'F' limits the lookup to a closed referenced note, so a null result
            // covers both a missing note and one that is not closed.
            var RslFatMovimentoCapaModel = fatMovimentoCapaModulo.ObterRegistroFatMovimentoCapaStatus(request.Empresa,
                                                                               request.Revenda,
                                                                               request.NfReferencialNota.Value,
                                                                               request.NfReferencialSerie,
                                                                               request.NfReferencialTransacao,
                                                                               request.NfReferencialContador.Value,
                                                                               'F');

            if (RslFatMovimentoCapaModel != null)
            {
                // Tolerance 0.001 keeps rounding noise from counting as a discount; a null
                // discount is treated as 0, and only a CompareValue result of 1 sets TipoDesconto
                // to 1.
                if (CNPUtils.CompareValue((RslFatMovimentoCapaModel.Valdesconto ?? 0M), 0M, 0.001) == 1)
                {
                    result.TipoDesconto = 1;
                }
                else
                {
                    result.TipoDesconto = 0;
                }
            }
            else
            {
                // Reaching past this point guarantees the referenced note was found, which is why
                // later lines read its properties without null checks.
                throw new BeltaroException("A Nota deve estar com o status 'FECHADA' para processeguir com a importação", statusCode: 412);
            }

            var fatMovimentoItemModulo2 = new FatMovimentoItemModulo();

            // The key is the referenced note's, not the open note's, so the list holds the items
            // originally sold or moved.
            var fatMovimentoItemBaseModel = new FatMovimentoItemBaseModel();
            {
                {
                    fatMovimentoItemBaseModel.Empresa = request.Empresa;
                    fatMovimentoItemBaseModel.Revenda = request.Revenda;
                    fatMovimentoItemBaseModel.NumeroNotaFiscal = request.NfReferencialNota.Value;
                    fatMovimentoItemBaseModel.SerieNotaFiscal = request.NfReferencialSerie;
                    fatMovimentoItemBaseModel.Contador = request.NfReferencialContador.Value;
                    fatMovimentoItemBaseModel.TipoTransacao = request.NfReferencialTransacao;
                }
            };

            var RslFatMovimentoItemModel = fatMovimentoItemModulo2.ConsultaListaItemNota(fatMovimentoItemBaseModel);

            // Starts as "nothing left to return" and only becomes false when some item still shows
            // a positive remaining quantity.
            var ExcessoItem = true;

            // For one stock item, subtracts the quantity on notes whose FATOPERACAO_ORIGINAL
            // points back at the operation from the quantity on notes carrying that operation
            // itself, skipping status 'C' in both. Only the second sum is wrapped in coalesce, so
            // when the first finds no rows the SQL difference is NULL. Example: 5 units sold and 3
            // already returned gives 2.
            var sqlconsultaExcesso = @"select (SELECT SUM(FMI.QUANTIDADE) QTDE
                              FROM FAT_MOVIMENTO_ITEM FMI,
                                   FAT_MOVIMENTO_CAPA FMC
                              WHERE FMC.EMPRESA              = :Empresa
                              AND   FMC.REVENDA              = :Revenda
                              AND   FMC.FATOPERACAO = :Fatoperacao
                              AND   FMC.STATUS               <> 'C'
                              AND   FMI.EMPRESA              = FMC.EMPRESA
                              AND   FMI.REVENDA              = FMC.REVENDA
                              AND   FMI.NUMERO_NOTA_FISCAL   = FMC.NUMERO_NOTA_FISCAL
                              AND   FMI.SERIE_NOTA_FISCAL    = FMC.SERIE_NOTA_FISCAL
                              AND   FMI.TIPO_TRANSACAO       = FMC.TIPO_TRANSACAO
                              AND   FMI.CONTADOR             = FMC.CONTADOR
                              AND   FMI.ITEM_ESTOQUE         = :ItemEstoque) 
                              - 
                              (SELECT coalesce(SUM(FMI.QUANTIDADE),0) QTDE
                              FROM FAT_MOVIMENTO_ITEM FMI,
                                   FAT_MOVIMENTO_CAPA FMC
                              WHERE FMC.EMPRESA              = :Empresa
                              AND   FMC.REVENDA              = :Revenda
                              AND   FMC.FATOPERACAO_ORIGINAL = :Fatoperacao
                              AND   FMC.STATUS               <> 'C'
                              AND   FMI.EMPRESA              = FMC.EMPRESA
                              AND   FMI.REVENDA              = FMC.REVENDA
                              AND   FMI.NUMERO_NOTA_FISCAL   = FMC.NUMERO_NOTA_FISCAL
                              AND   FMI.SERIE_NOTA_FISCAL    = FMC.SERIE_NOTA_FISCAL
                              AND   FMI.TIPO_TRANSACAO       = FMC.TIPO_TRANSACAO
                              AND   FMI.CONTADOR             = FMC.CONTADOR
                              AND   FMI.ITEM_ESTOQUE         = :ItemEstoque) 
                              QTDE  FROM GER_DBVERSAO";
            foreach (var itemEntradSimplificadoIntegracaoBalance in RslFatMovimentoItemModel)
            {
                // The item's own quantity is the fallback when the scalar comes back null, so an
                // item with no rows in the first sum is treated as fully open.
                double NrQtdeExcesso = itemEntradSimplificadoIntegracaoBalance.Quantidade;

                var NrQtde =
                    this.DbContext.ExecuteScalar<double?>(sqlconsultaExcesso,
                                                          new
                                                          {
                                                              request.Empresa,
                                                              request.Revenda,
                                                              Fatoperacao = RslFatMovimentoCapaModel?.Fatoperacao,
                                                              ItemEstoque = itemEntradSimplificadoIntegracaoBalance.ItemEstoque
                                                          });

                NrQtdeExcesso = NrQtde.GetValueOrDefault(NrQtdeExcesso);

                // Any single item with something left is enough to allow the import, so the loop
                // stops at the first one. Example: 5 sold minus 5 returned gives 0 and the loop
                // continues; 5 minus 3 gives 2 and it breaks.
                if (NrQtdeExcesso > 0)
                {
                    ExcessoItem = false;
                    break;
                }
            }

            // Both operands are bool, so & evaluates both without changing the outcome. An empty
            // item list never triggers this rejection, even though nothing would be imported.
            if (RslFatMovimentoItemModel.Count != 0 & ExcessoItem)
            {
                throw new BeltaroException("A devolução de peças ref. a nota informada já foi realizada.", statusCode: 412);
            }

            // Department and client come from the referenced note and feed the contact, the tax
            // lookups and the header below.
            var intIdDepartamento = RslFatMovimentoCapaModel?.Departamento;

            var sTipoTransacao = edNota.TipoTransacao;
            var nNumCliente = RslFatMovimentoCapaModel?.Cliente;

            // The client's UF decides, together with the subtype, whether fiscal totals are copied
            // or zeroed further down; a missing client is passed as 0.
            var sUF = FuncoesGerais.RetornaUFCLiente(request.Empresa, request.Revenda, nNumCliente.GetValueOrDefault(0));

            long? intIdContato = edNota.Contato;

            // With a null Contato the lifted comparison with 0 is false, so a new contact is only
            // created for an explicit 0.
            if (intIdContato == 0)
            {
                var cacContatoModulo = new CacContatoModulo();

                // The new contact uses the parameter defaults, the request user in both user
                // slots, and the referenced note's department and client, each defaulting to 0
                // when absent.
                intIdContato = cacContatoModulo.NovoContato("F",
                                                               "DIGITACAO NF ENTRADA",
                                                               "P",
                                                               "E",
                                                               intIdDepartamento.GetValueOrDefault(0),
                                                               pecParamModel.TipoContato.GetValueOrDefault(0),
                                                               pecParamModel.SubTipoContato.GetValueOrDefault(0),
                                                               request.Usuario,
                                                               request.Usuario,
                                                               nNumCliente.GetValueOrDefault(0),
                                                               pecParamModel.FormaContato.GetValueOrDefault(0),
                                                               pecParamModel.OrigemTrafego,
                                                               request.Empresa,
                                                               request.Revenda,
                                                               0,
                                                               "0");
            }

            edNota.DtaEntradaSaida = dtaHoje;

            var fatTipoTransacaoModulo = new FatTipoTransacaoModulo();
            // The transaction type is the open note's, so the branches below depend on what kind
            // of note is being filled, not on the referenced one.
            FatTipoTransacaoModel model = fatTipoTransacaoModulo.ObterRegistroFatTipoTransacao(edNota?.TipoTransacao);

            // Subtype 'T' keeps the referenced note's document date, or the current time if it has
            // none, and its merchandise total; every other subtype starts from zero with today's
            // date.
            if (model.SubtipoTransacao == 'T')
            {
                edNota.DtaDocumento = RslFatMovimentoCapaModel?.DtaDocumento ?? DateTime.Now;
                edNota.TotMercadoria = RslFatMovimentoCapaModel?.TotMercadoria;
            }
            else
            {
                edNota.TotMercadoria = 0;
                edNota.DtaDocumento = dtaHoje;
            }

            // A missing modality is stored as the null character rather than left null.
            edNota.Modalidade = RslFatMovimentoCapaModel?.Modalidade == null ? '\0' : RslFatMovimentoCapaModel.Modalidade;
            // The open note stays in status 'A', so the duplicate-reversal query, which only
            // matches 'F', will not find it until it is closed elsewhere.
            edNota.Status = 'A';
            edNota.NfAjusteEstorno = 'S';
            edNota.ViaTransporte = RslFatMovimentoCapaModel?.ViaTransporte ?? 0;

            // Only an entry ('E') of subtype 'D' records the referenced operation as
            // FatoperacaoOriginal. That is the column the second subquery of the excess check
            // sums, so once saved this note counts as returned quantity in later checks.
            if (model.Tipo == 'E')
            {
                if (model.SubtipoTransacao == 'D')
                {
                    edNota.FatoperacaoOriginal = RslFatMovimentoCapaModel?.Fatoperacao ?? 0;
                }
            }

            edNota.Cliente = nNumCliente;
            edNota.Departamento = RslFatMovimentoCapaModel?.Departamento;
            // Fonte is overwritten only when the referenced note has one; otherwise the open note
            // keeps its own value.
            if (RslFatMovimentoCapaModel != null && RslFatMovimentoCapaModel.Fonte != null)
            {
                edNota.Fonte = RslFatMovimentoCapaModel.Fonte;
            }

            edNota.Contato = intIdContato;
            // Cost and note totals are reset here; VerificaQtdes and item recalculation later work
            // from the recreated items rather than these header values.
            edNota.TotCustoMedio = 0;
            edNota.TotNotaFiscal = 0;
            edNota.Valdesconto = RslFatMovimentoCapaModel?.Valdesconto;
            edNota.TotCustoReposicao = 0;
            // The referenced note's own access key becomes this note's referential key, linking
            // the electronic documents.
            edNota.NfeReferencialChaveAcesso = RslFatMovimentoCapaModel?.NfeChaveAcesso;

            // Fiscal totals are copied wholesale only for subtype 'T' with the client's UF equal
            // to sSigla; every other case zeroes the same set of fields.
            if (model.SubtipoTransacao == 'T' && sUF == sSigla)
            {
                edNota.ValBaseIpi = RslFatMovimentoCapaModel?.ValBaseIpi;
                edNota.TotIpi = RslFatMovimentoCapaModel?.TotIpi;
                edNota.ValBaseIcms = RslFatMovimentoCapaModel?.ValBaseIcms;
                edNota.ValIcms = RslFatMovimentoCapaModel?.ValIcms;
                edNota.ValIsento = RslFatMovimentoCapaModel?.ValIsento;
                edNota.ValOutrosIcms = RslFatMovimentoCapaModel?.ValOutrosIcms;
                edNota.ValdescontoMo = RslFatMovimentoCapaModel?.ValdescontoMo;
                edNota.ValBaseIss = RslFatMovimentoCapaModel?.ValBaseIss;
                edNota.ValIss = RslFatMovimentoCapaModel?.ValIss;
                edNota.ValFrete = RslFatMovimentoCapaModel?.ValFrete;
                edNota.ValSeguro = RslFatMovimentoCapaModel?.ValSeguro;
                edNota.ValFretePf = RslFatMovimentoCapaModel?.ValFretePf;
                edNota.ValIcmsFretePf = RslFatMovimentoCapaModel?.ValIcmsFretePf;
                edNota.ValBaseIcmRetido = RslFatMovimentoCapaModel?.ValBaseIcmRetido;
                edNota.ValIcmsRetido = RslFatMovimentoCapaModel?.ValIcmsRetido;
                edNota.Fatura = RslFatMovimentoCapaModel?.Fatura;
                edNota.ValIcmsOperPropria = RslFatMovimentoCapaModel?.ValIcmsOperPropria;
                edNota.TotCustoMedioSemIcmsret = RslFatMovimentoCapaModel?.TotCustoMedioSemIcmsret;
                edNota.DiferencaIcmsReduzido = RslFatMovimentoCapaModel?.DiferencaIcmsReduzido;
            }
            else
            {
                edNota.ValBaseIpi = 0;
                edNota.TotIpi = 0;
                edNota.ValBaseIcms = 0;
                edNota.ValIcms = 0;
                edNota.ValIsento = 0;
                edNota.ValOutrosIcms = 0;
                edNota.ValdescontoMo = 0;
                edNota.ValBaseIss = 0;
                edNota.ValIss = 0;
                edNota.ValFrete = 0;
                edNota.ValSeguro = 0;
                edNota.ValFretePf = 0;
                edNota.ValIcmsFretePf = 0;
                edNota.ValBaseIcmRetido = 0;
                edNota.ValIcmsRetido = 0;
                edNota.Fatura = 0;
                edNota.ValIcmsOperPropria = 0;
                edNota.TotCustoMedioSemIcmsret = 0;
                edNota.DiferencaIcmsReduzido = 0;
            }

            // These freight, insurance, packaging and financial-charge breakdowns are zeroed in
            // every case, while a few flags and cupom fields are copied directly from the
            // referenced note.
            edNota.ValIcmsFrete = 0;
            edNota.ValIcmsSeguro = 0;
            edNota.ValIcmsEmbalagem = 0;
            edNota.ValIcmsEncFinanceiro = 0;
            edNota.BaseIcmsFrete = 0;
            edNota.AliqIcmsFrete = 0;
            edNota.ValIcmsOutrosFrete = 0;
            edNota.ValIcmsIsentoFrete = 0;
            edNota.BaseIcmsSeguro = 0;
            edNota.AliqIcmsSeguro = 0;
            edNota.ValIcmsOutrosSeguro = 0;
            edNota.ValIcmsIsentoSeguro = 0;
            edNota.BaseIcmsEmbalagem = 0;
            edNota.AliqIcmsEmbalagem = 0;
            edNota.ValIcmsOutrosEmbalagem = 0;
            edNota.ValIcmsIsentoEmbalagem = 0;
            edNota.BaseIcmsEncFinanceiro = 0;
            edNota.AliqIcmsEncFinanceiro = 0;
            edNota.ValIcmsOutrosEncFinanceiro = 0;
            edNota.ValIcmsIsentoEncFinanceiro = 0;
            edNota.ValIssRetido = 0;
            edNota.SomaIcmsRetido = RslFatMovimentoCapaModel.SomaIcmsRetido;
            edNota.ValBasePisSubtributa = 0;
            edNota.ValPisSubstTributaria = 0;
            edNota.ValBaseCofinsSubtributa = 0;
            edNota.ValCofinsSubstTributa = 0;
            edNota.SomaPisCofins = RslFatMovimentoCapaModel.SomaPisCofins;
            edNota.NotaReferenteCupom = RslFatMovimentoCapaModel.NotaReferenteCupom;
            edNota.NumeroCupom = RslFatMovimentoCapaModel.NumeroCupom;
            edNota.ValCupom = RslFatMovimentoCapaModel.ValCupom;
            edNota.ValEncargosFinanceiros = 0;
            edNota.ValImpostoRenda = 0;
            edNota.ValInssRetido = 0;
            edNota.ValMoeda1 = 0;
            edNota.ValMoeda2 = 0;
            edNota.ValMoeda3 = 0;
            edNota.TotQuantidades = 0;
            edNota.CalcularIpi = RslFatMovimentoCapaModel.CalcularIpi;
            edNota.SomaIpiBaseIcms = RslFatMovimentoCapaModel.SomaIpiBaseIcms;
            edNota.SomaIcmretCusto = RslFatMovimentoCapaModel.SomaIcmretCusto;
            edNota.BaseIcmsAuxOutros = 0;
            edNota.ValorIcmsAuxOutros = 0;
            edNota.ValBasePcc = 0;
            edNota.ValCsll = 0;

            // Origin company and revenda are copied only when present, so existing values on the
            // open note are not cleared by a null.
            if (RslFatMovimentoCapaModel.RevendaOrigem != null)
            {
                edNota.RevendaOrigem = RslFatMovimentoCapaModel.RevendaOrigem;
            }

            if (RslFatMovimentoCapaModel.EmpresaOrigem != null)
            {
                edNota.EmpresaOrigem = RslFatMovimentoCapaModel.EmpresaOrigem;
            }

            // The header is saved before any item work, so the item steps below run against the
            // already rewritten open note.
            FatMovimentoCapaModulo.AlteraRegistroFatMovimentoCapa(edNota, request, null, true);

            // Deletes the open note's current items, so running the import again replaces its
            // items rather than appending duplicates.
            fatMovimentoItemModulo.ExcluiMovimentoItens(request.Empresa,
                                                        request.Revenda,
                                                        request.NumeroNotaFiscal,
                                                        request.SerieNotaFiscal,
                                                        request.TipoTransacao,
                                                        request.Contador);

            var fatMovimentoItemModulo3 = new FatMovimentoItemModulo();

            var fatMovimentoItemBaseModel2 = new FatMovimentoItemBaseModel();
            {
                {
                fatMovimentoItemBaseModel2.Empresa = request.Empresa;
                fatMovimentoItemBaseModel2.Revenda = request.Revenda;
                fatMovimentoItemBaseModel2.NumeroNotaFiscal = request.NfReferencialNota.Value;
                fatMovimentoItemBaseModel2.SerieNotaFiscal = request.NfReferencialSerie;
                fatMovimentoItemBaseModel2.Contador = request.NfReferencialContador.Value;
                fatMovimentoItemBaseModel2.TipoTransacao = request.NfReferencialTransacao;
                }
            };

            // Reloads the referenced note's items with the same key used for the excess check.
            RslFatMovimentoItemModel = fatMovimentoItemModulo3.ConsultaListaItemNota(fatMovimentoItemBaseModel2);

            foreach (var itemEntradaSimplificadoModel in RslFatMovimentoItemModel)
            {
                // Both quantities are the same value, so every scaled field below is multiplied by
                // a ratio of exactly 1. A zero quantity makes the decimal division throw
                // DivideByZeroException.
                var nqtdEmFalta = itemEntradaSimplificadoModel.Quantidade;
                var nQtde = itemEntradaSimplificadoModel.Quantidade;

                var pecItemEstoqness = pecItemEstoqueModulo.GetPecItemEstoque(itemEntradaSimplificadoModel.Empresa,
                                                                              itemEntradaSimplificadoModel.ItemEstoque.GetValueOrDefault(0));

                int? nTributacao = null;

                // For an entry of subtype 'D' the item's outgoing tax code is used, since the
                // goods come back under the code they left with; any other type uses the incoming
                // code.
                if (model.Tipo == 'E' && model.SubtipoTransacao == 'D')
                {
                    nTributacao = pecItemEstoqness.CodigoTributacaoS;
                }
                else
                {
                    nTributacao = pecItemEstoqness.CodigoTributacaoE;
                }

                // The tax code is resolved for the open note's transaction type and the referenced
                // client, with missing values passed as 0.
                var codTrib = FuncoesGerais.RetornaCodTributacao(request.Empresa,
                                                                 request.Revenda,
                                                                 sTipoTransacao,
                                                                 nTributacao.GetValueOrDefault(0),
                                                                 nNumCliente.GetValueOrDefault(0));

                // RetornaCFO signals failure with -1, which is turned into the 412 error below
                // naming the stock item.
                var nCFOP = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(request.Empresa,
                                                                  request.Revenda,
                                                                  sSigla,
                                                                  sTipoTransacao,
                                                                  nNumCliente.GetValueOrDefault(0),
                                                                  nTributacao.GetValueOrDefault(0),
                                                                  "P",
                                                                  "",
                                                                  pecItemEstoqness.PosicaoFiscal,
                                                                  0,
                                                                  null,
                                                                  null);

                if (nCFOP == -1)
                {
                    throw new BeltaroException($"[Erro 2109] Erro em RetornaCFO para o item [{itemEntradaSimplificadoModel.ItemEstoque}].", statusCode: 412);
                }

                // Asked once per item after the previous item has been inserted, so each call sees
                // the items already created for the open note.
                var intProxOrdem = fatMovimentoItemModulo.RetornaBrirazoOrdem(request.Empresa,
                                                                               request.Revenda,
                                                                               request.NumeroNotaFiscal,
                                                                               request.SerieNotaFiscal,
                                                                               request.TipoTransacao,
                                                                               request.Contador);

                // Monetary fields are divided by the original quantity and multiplied by the
                // imported one. Example: ValTotalNotaItem 300 with quantity 3 gives 100 per unit
                // and 300 back for 3 units. Rates such as PctPis, PctCofins and AliquotaIcms are
                // copied unscaled, and ValIcmsOperPropria always starts at 0.
                var fatMovimentoItemModel = new FatMovimentoItemModel
                {
                    NumeroNotaFiscal = request.NumeroNotaFiscal,
                    SerieNotaFiscal = request.SerieNotaFiscal,
                    TipoTransacao = request.TipoTransacao,
                    Ordem = intProxOrdem,
                    Quantidade = nqtdEmFalta,
                    ValTotalRealItem = (itemEntradaSimplificadoModel.ValTotalRealItem
                                                   / (decimal)nQtde
                                                   * (decimal)nqtdEmFalta),
                    ValTotalNotaItem = (itemEntradaSimplificadoModel.ValTotalNotaItem
                                                   / (decimal)nQtde
                                                   * (decimal)nqtdEmFalta),
                    OrdemTransacao = 0,
                    CodfiscalOperacao = nCFOP,
                    ItemEstoque = BuscaCodigoItem(request.Empresa, request.Revenda, itemEntradaSimplificadoModel.ItemEstoque.GetValueOrDefault(0), sTipoTransacao),
                    TipoPedido = itemEntradaSimplificadoModel.TipoPedido,
                    Calculado = 'N',
                    AtualizaDemanda = itemEntradaSimplificadoModel.AtualizaDemanda,
                    ValCustoMedio = itemEntradaSimplificadoModel.ValCustoMedio / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValDesconto = itemEntradaSimplificadoModel.ValDesconto / (decimal)nQtde * (decimal)nqtdEmFalta,
                    PerDesconto = itemEntradaSimplificadoModel.PerDesconto,
                    ValFrete = itemEntradaSimplificadoModel.ValFrete / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValSeguro = itemEntradaSimplificadoModel.ValSeguro / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValFretePf = itemEntradaSimplificadoModel.ValFretePf / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValIcmsFretePf = itemEntradaSimplificadoModel.ValIcmsFretePf / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValIcms = itemEntradaSimplificadoModel.ValIcms / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValIcmsRetido = itemEntradaSimplificadoModel.ValIcmsRetido / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValIpi = itemEntradaSimplificadoModel.ValIpi / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValBaseIpi = itemEntradaSimplificadoModel.ValBaseIpi / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValCustoReposicao = itemEntradaSimplificadoModel.ValCustoReposicao / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValCustoReposicaoAprazo = itemEntradaSimplificadoModel.ValCustoReposicaoAprazo / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValDeveria = itemEntradaSimplificadoModel.ValDeveria / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValCustoMoeda1 = itemEntradaSimplificadoModel.ValCustoMoeda1 / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValCustoMoeda2 = itemEntradaSimplificadoModel.ValCustoMoeda2 / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValCustoMoeda3 = itemEntradaSimplificadoModel.ValCustoMoeda3 / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValPisSubtributaria = itemEntradaSimplificadoModel.ValPisSubtributaria / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValEmbalagem = itemEntradaSimplificadoModel.ValEmbalagem / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValDescontoIrrf = itemEntradaSimplificadoModel.ValDescontoIrrf / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValBaseIcmRetido = itemEntradaSimplificadoModel.ValBaseIcmRetido / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValCofinsSubstTributaria = itemEntradaSimplificadoModel.ValCofinsSubstTributaria / (decimal)nQtde * (decimal)nqtdEmFalta,
                    BasePis = itemEntradaSimplificadoModel.BasePis / (decimal)nQtde * (decimal)nqtdEmFalta,
                    PctPis = itemEntradaSimplificadoModel.PctPis,
                    BaseIcms = itemEntradaSimplificadoModel.BaseIcms / (decimal)nQtde * (decimal)nqtdEmFalta,
                    BaseCofins = itemEntradaSimplificadoModel.BaseCofins / (decimal)nQtde * (decimal)nqtdEmFalta,
                    PctCofins = itemEntradaSimplificadoModel.PctCofins,
                    AliquotaIcms = itemEntradaSimplificadoModel.AliquotaIcms,
                    ValPis = itemEntradaSimplificadoModel.ValPis / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValCofins = itemEntradaSimplificadoModel.ValCofins / (decimal)nQtde * (decimal)nqtdEmFalta,
                    BaseIcmsAuxOutros = itemEntradaSimplificadoModel.BaseIcmsAuxOutros / (decimal)nQtde * (decimal)nqtdEmFalta,
                    ValorIcmsAuxOutros = itemEntradaSimplificadoModel.ValorIcmsAuxOutros / (decimal)nQtde * (decimal)nqtdEmFalta,
                    AliqIcmsAuxOutros = itemEntradaSimplificadoModel.AliqIcmsAuxOutros,
                    CodtributacaoItem = codTrib,
                    ValIcmsOperPropria = 0,
                    ValCustoMedioSemIcmsret = itemEntradaSimplificadoModel.ValCustoMedioSemIcmsret / (decimal)nQtde * (decimal)nqtdEmFalta,
                    PctMargemLucroItem = itemEntradaSimplificadoModel.PctMargemLucroItem
                };

                // 'I' means the item-revenda record must be created and 'A' that it already exists
                // and is altered.
                var sOperacao = 'I';

                var pecItemRevenda = pecItemRevendaModulo.ObterRegistroPecItemRevenda(request.Empresa,
                                                                                      request.Revenda,
                                                                                      itemEntradaSimplificadoModel.ItemEstoque.GetValueOrDefault(0));

                if (pecItemRevenda == null)
                {
                    // A freshly initialised record also gets its first-entry date, which an
                    // existing record keeps unchanged.
                    pecItemRevenda = pecItemRevendaModulo.InicializaItemRevenda(request.Empresa,
                                                                                     request.Revenda,
                                                                                     itemEntradaSimplificadoModel.ItemEstoque.GetValueOrDefault(0));
                    pecItemRevenda.DtaPrimEntrada = dataHoraAtual;
                }
                else
                {
                    sOperacao = 'A';
                }

                // Both branches stamp the last-entry and stock-changed dates with the database
                // time read at the start.
                pecItemRevenda.DtaUltEntrada = dataHoraAtual;
                pecItemRevenda.DtaEstoqueAlterado = dataHoraAtual;
                if (sOperacao == 'I')
                {
                    pecItemRevendaModulo.CriaRegistroPecItemRevenda(pecItemRevenda);
                }
                else
                {
                    pecItemRevendaModulo.AlteraRegistroPecItemRevenda(pecItemRevenda,
                                                                       new PecItemRevendaBaseModel
                                                                       {
                                                                           Empresa = request.Empresa,
                                                                           Revenda = request.Revenda,
                                                                           ItemEstoque = itemEntradaSimplificadoModel.ItemEstoque.GetValueOrDefault(0)
                                                                       });
                }

                // The item is created after its item-revenda record is stored, one insert per
                // referenced item.
                fatMovimentoItemModulo.CriaRegistroFatMovimentoItem(fatMovimentoItemModel);
            }

            // Reads back the open note's items as just recreated so quantities can be reconciled
            // against the header.
            var listaNotas = fatMovimentoItemModulo.ItensEntradaSimplificado(request.Empresa,
                                                                              request.Revenda,
                                                                              request.NumeroNotaFiscal,
                                                                              request.SerieNotaFiscal,
                                                                              request.TipoTransacao,
                                                                              request.Contador);

            // edNota is passed by ref, so VerificaQtdes may replace the local reference; it is not
            // read again afterwards.
            VerificaQtdes(ref edNota, listaNotas);

            // The result is only returned when every step succeeded, so these flags are set only
            // after a completed import; TipoDesconto was already set from the referenced discount.
            result.NavManutencaoEnabled = true;
            result.BtnIncluirPecaEnabled = true;
            result.BtnExcluirPecaEnabled = true;
            result.BtnAlterarEnabled = true;

            return result;
        }

        #endregion
    }
}
