/*
 * Provides the queries and checks behind the commission-note screen. It searches financing returns
 * with summed entries, reads the sellers and import data of a given invoice, and picks a
 * brand-dependent notice text. Private helpers decide whether payment-condition editing is enabled
 * and whether back-dated numbering is offered. Each public method first passes company and branch
 * through ValidationParameter; the query methods then build SQL with colon placeholders and hand
 * it, with a parameter object, to DbContext. Bad input surfaces as BeltaroException with HTTP code
 * 412, while NotaDataPassada uses a 208 exception to carry a yes/no dialog back to the caller.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo.Transacoes.Saidas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo.Transacoes.Saidas
{
    public partial class NotaComissaoFIModulo : BaseModulo
    {
        #region 2 - BuscaComissaoFIModal

        /// <summary>
        /// Builds the returns search from a fixed SELECT plus a WHERE clause made of whichever
        /// filters are filled. The ORDER BY is appended to the same string, so every filter must be
        /// added before the ordering step.
        /// </summary>
        public List<BuscaComissaoFIModalResponseModel> BuscaComissaoFIModal(BuscaComissaoFIModalRequestModel pFiltro)
        {
            // Selects the dialect that CNPUtils.DataPSql uses when writing date literals into the
            // SQL text.
            string vBanco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            ValidationParameter(new ValidationParameterRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
            });

            // Receita and Despesa are correlated sums of VEI_RETORNO_CONTA for the same return
            // key, split by TIPO_LCTO 'C' and 'D'. With no matching entries, SQL SUM yields NULL
            // rather than zero. The invoice header is left-joined, so returns without an invoice
            // still appear with empty note columns.
            string strSql = @"SELECT P.VEICULO Veiculo
								,M.NUMERO_NOTA_FISCAL NumeroNotaVenda
								,M.SERIE_NOTA_FISCAL SerieNotaVenda
								,M.TIPO_TRANSACAO TipoTransacao
								,M.DTA_ENTRADA_SAIDA DtaEntradaSaida
								,P.PROPOSTA Proposta
								,R.NEGOCIACAO Nogociacao
								,R.SEQUENCIA Sequencia
								,R.VAL_RETORNO ValRetorno
								,(
									SELECT SUM(VALOR)
									FROM VEI_RETORNO_CONTA
									WHERE EMPRESA = R.EMPRESA
										AND REVENDA = R.REVENDA
										AND PROPOSTA = R.PROPOSTA
										AND NEGOCIACAO = R.NEGOCIACAO
										AND SEQUENCIA = R.SEQUENCIA
										AND TIPO_LCTO = 'C'
									) Receita
								,(
									SELECT SUM(VALOR)
									FROM VEI_RETORNO_CONTA
									WHERE EMPRESA = R.EMPRESA
										AND REVENDA = R.REVENDA
										AND PROPOSTA = R.PROPOSTA
										AND NEGOCIACAO = R.NEGOCIACAO
										AND SEQUENCIA = R.SEQUENCIA
										AND TIPO_LCTO = 'D'
									) Despesa
							FROM VEI_RETORNO R
							INNER JOIN VEI_PROPOSTA P ON (
									R.EMPRESA = P.EMPRESA
									AND R.REVENDA = P.REVENDA
									AND R.PROPOSTA = P.PROPOSTA
									)
							LEFT OUTER JOIN FAT_MOVIMENTO_CAPA M ON (
									P.EMPRESA = M.EMPRESA
									AND P.REVENDA = M.REVENDA
									AND P.CONTATO = M.CONTATO)";

            // Accepting a NULL status keeps the rows the left join produced without an invoice; a
            // plain STATUS = 'F' would drop them.
            string strWhere = @" WHERE R.EMPRESA = :Empresa
								  AND R.REVENDA = :Revenda
								  AND (M.STATUS  = 'F' OR M.STATUS IS NULL)";


            // The date is tested through its text, so the bound applies only when ToString
            // produces something non-blank. Both date bounds are written into the SQL as literals
            // rather than bound as parameters.
            if (!string.IsNullOrWhiteSpace(pFiltro.DtaEntradaSaidaInicial.ToString()))
            {
                strWhere += " AND M.DTA_ENTRADA_SAIDA >= " + CNPUtils.DataPSql(pFiltro.DtaEntradaSaidaInicial, vBanco);
            }

            if (!string.IsNullOrWhiteSpace(pFiltro.DtaEntradaSaidaFinal.ToString()))
            {
                strWhere += " AND M.DTA_ENTRADA_SAIDA <= " + CNPUtils.DataPSql(pFiltro.DtaEntradaSaidaFinal, vBanco);
            }

            // Proposta holds a comma-separated list that is split for the ListaProposta parameter
            // below; for example, "12,15" becomes two values in the IN list.
            if (!string.IsNullOrWhiteSpace(pFiltro.Proposta))
            {
                strWhere += " AND P.PROPOSTA IN :ListaProposta";
            }

            // TipoRetorno is bound as a single value inside the parentheses.
            if (!string.IsNullOrWhiteSpace(pFiltro.TipoRetorno))
            {
                strWhere += " AND R.TIPO_RETORNO IN (:TipoRetorno)";
            }

            // A zero or negative client means no client filter.
            if (pFiltro.Cliente > 0)
            {
                strWhere += " AND R.CLIENTE = :Cliente";
            }

            if (!string.IsNullOrWhiteSpace(pFiltro.Situacao.ToString()))
            {
                strWhere += " AND R.SITUACAO = :Situacao";
            }

            // Ordenar true sorts by proposal; any other value falls back to the invoice date.
            if (pFiltro.Ordenar == true)
            {
                strWhere += " ORDER BY P.PROPOSTA";
            }
            else
            {
                strWhere += " ORDER BY M.DTA_ENTRADA_SAIDA";
            }

            strSql = strSql + strWhere;

            // Every filter value is supplied whether or not its clause was added; ListaProposta is
            // null when Proposta is null.
            return DbContext.ObterLista<BuscaComissaoFIModalResponseModel>(
                 strSql,
                 new
                 {
                     pFiltro.Cliente,
                     pFiltro.TipoRetorno,
                     pFiltro.Empresa,
                     pFiltro.DtaEntradaSaidaFinal,
                     pFiltro.DtaEntradaSaidaInicial,
                     pFiltro.Revenda,
                     pFiltro.Situacao,
                     ListaProposta = pFiltro.Proposta?.Split(",")
                 }
                 );
        }

        #endregion

        #region 3 - BuscaVendedorNotaFiscal

        /// <summary>
        /// Lists the sellers recorded on one invoice, identified by company, branch, number,
        /// series, transaction type and counter.
        /// </summary>
        public List<BuscaVendedorNotaFiscalResponseModel> BuscaVendedorNotaFiscal(BuscaVendedorNotaFiscalRequestModel pFiltro)
        {
            ValidationParameter(new ValidationParameterRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaVenda,
            });

            // Series and transaction type are checked here because ValidationParameter receives
            // only company, branch and note number.
            if (string.IsNullOrWhiteSpace(pFiltro.SerieNotaVenda))
            {
                throw new BeltaroException(strSerieNotaFiscal, null, httpCode: 412);
            }

            if (string.IsNullOrWhiteSpace(pFiltro.TipoTransacao))
            {
                throw new BeltaroException(strTipoTransacao, null, httpCode: 412);
            }

            // Uses implicit comma joins; the last three conditions tie each seller row to its
            // company, branch and seller code.
            string strSql = @"SELECT FV.VENDEDOR Vendedor
								,FV.NOME Nome
								,FNV.TIPO_VENDEDOR TipoVendedor
							FROM FAT_VENDEDOR FV
								,FAT_NOTAS_VENDEDOR FNV
							WHERE FNV.EMPRESA = :Empresa
								AND FNV.REVENDA = :Revenda
								AND FNV.NUMERO_NOTA_FISCAL = :NumeroNotaVenda
								AND FNV.SERIE_NOTA_FISCAL = :SerieNotaVenda
								AND FNV.TIPO_TRANSACAO = :TipoTransacao
								AND FNV.CONTADOR = :Contador
								AND FV.EMPRESA = FNV.EMPRESA
								AND FV.REVENDA = FNV.REVENDA
								AND FV.VENDEDOR = FNV.VENDEDOR";

            // The request object itself is the parameter source, so its property names must match
            // the placeholders, including Contador.
            return DbContext.ObterLista<BuscaVendedorNotaFiscalResponseModel>(strSql, pFiltro);
        }

        #endregion

        #region 4 - BuscaTextoSubtituicaoMarca

        /// <summary>
        /// Returns the notice text shown for NFS-e substitution. The optional transaction is passed
        /// on to the brand lookup so it can run inside the caller's transaction.
        /// </summary>
        public string BuscaTextoSubtituicaoMarca(BuscaTextoSubtituicaoMarcaRequestModel pFiltro, System.Data.IDbTransaction transaction = null)
        {

            ValidationParameter(new ValidationParameterRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
            });

            string strMarca = gerRevendaModulo.ObterMarca(pFiltro.Empresa, pFiltro.Revenda, transaction);

            string vObservarAguardo = @"*** Para a realização de substituição de NFS-e é necessario que a nota a ser substituida
									seja validada pelo programa Apollo/Bravos.
									----------------------------------------------------------------------------------------------------------";
            // Only this exact brand code gets the alternate text; any other value, including null,
            // keeps the default.
            if (strMarca == "TOYO")
            {
                vObservarAguardo = @"*** Para a realização de substituição de NFS-e é necessario que
                                   nota a ser substituida seja validada pelo programa MelveLin.
                                  ---------------------------------------------------------------------------------------------------------";
            }

            return vObservarAguardo;
        }

        #endregion

        #region 5 - ContemCaracteres

        /// <summary>
        /// Returns true when at least one character of input occurs in caracteresDesejados; an
        /// empty input gives false.
        /// </summary>
        private bool ContemCaracteres(string input, string caracteresDesejados)
        {
            return input.Any(c => caracteresDesejados.Contains(c));
        }

        #endregion

        #region 6 - TemCaixaBanco

        /// <summary>
        /// Reports whether the operation uses a payment condition of type D, C, N or F while
        /// neither bank nor cash is set on the operation condition.
        /// </summary>
        private bool TemCaixaBanco(int Empresa, int Revenda, string Operacao)
        {

            ValidationParameter(new ValidationParameterRequestModel
            {
                Empresa = Empresa,
                Revenda = Revenda,
            });

            if (string.IsNullOrWhiteSpace(Operacao))
            {
                throw new BeltaroException("Nenhuma operação informada!", null, httpCode: 412);
            }

            string strSql = @"SELECT C.TIPO_PAGTO
								FROM FAT_OPERACAO_CONDICAO O
									,FAT_CONDICAO_PAGAMENTO C
								WHERE C.TIPO_PAGTO IN (
										'D'
										,'C'
										,'N'
										,'F'
										)
									AND O.BANCO IS NULL
									AND O.CAIXA IS NULL
									AND O.EMPRESA = C.EMPRESA
									AND O.CONDICAO = C.CONDICAO
									AND O.EMPRESA = :Empresa
									AND O.REVENDA = :Revenda
									AND O.OPERACAO = :Operacao";

            // Any returned row makes the answer true; only the count matters, not the values.
            return DbContext.ObterLista<string>(strSql, new { Empresa, Revenda, Operacao }).Count > 0;
        }

        #endregion

        #region 7 - HabilitaBtnCondPagto

        /// <summary>
        /// Decides whether the payment-condition button is enabled; the answer stays false when the
        /// item data is null.
        /// </summary>
        private bool HabilitaBtnCondPagto(ObterPermissoesGeraisRequestModel pFiltro, ObterItensNaNotaFiscalResponseModel ResultItensNotaFiscal, FatMovimentoCapaDadosModel ResultNotaComissaoFI)
        {
            bool Response = false;
            // Modalidade codes that, together with a positive total, allow the button.
            char[] vetor = new[] { 'C', 'P', 'T', 'M' };

            if (ResultItensNotaFiscal != null)
            {
                // Any one of the three conditions is enough. The middle test calls
                // ContemCaracteres with each code as input and Modalidade's text as the set, so it
                // holds when Modalidade contains C, P, T or M; for example, 'P' with a total of
                // 100 passes.
                if ((ResultItensNotaFiscal.Calculado == "S" && pFiltro.TotalNotaFiscal > 0) ||
                    (pFiltro.TotalNotaFiscal > 0 && vetor.ToList().Exists(s => ContemCaracteres(s.ToString(), pFiltro.Modalidade.ToString()))) ||
                    pFiltro.EhSimplesFaturamento == 'S')
                {
                    // Even when a condition holds, the button is enabled only if the requested
                    // operation differs from the one stored on the note.
                    if (pFiltro.FatOperacao != ResultNotaComissaoFI.Fatoperacao)
                    {
                        Response = true;
                    }
                }
            }
            return Response;
        }

        #endregion

        #region 8 - NotaDataPassada
        /// <summary>
        /// Prepares back-dated note entry. It finds recently used note numbers and then either asks
        /// the user to confirm through a dialog or unlocks the series and number fields in
        /// Response.
        /// </summary>
        private void NotaDataPassada(int Empresa, int Revenda, bool PerguntaOkModalidade, ref ObterPermissoesGeraisResponseModel Response)
        {

            // A zero company or branch is rejected before ValidationParameter runs, each with its
            // own message.
            if (Empresa == 0)
            {
                throw new BeltaroException(strEmpresa, null, httpCode: 412);
            }

            if (Revenda == 0)
            {
                throw new BeltaroException(strRevenda, null, httpCode: 412);
            }

            ValidationParameter(new ValidationParameterRequestModel
            {
                Empresa = Empresa,
                Revenda = Revenda,
            });

            char _TFormulario = 'P';

            // The 'S' flag and form type 'P' pick the note form whose numerator is read next.
            int _Formulario = gerRevendaModulo.BuscaFormularioNotas(Empresa, Revenda, 'S', _TFormulario).FormularioNota;

            StringBuilder nroNotas = new StringBuilder();


            // The form number is interpolated into the numerator name; for example, form 3 reads
            // NUMERO_NOTA_3.
            string strSqlUltimaNota = $@"SELECT PROXIMO_NUMERO
								FROM GER_NUMERADOR
								WHERE EMPRESA = :Empresa
									AND REVENDA = :Revenda
									AND NUMERADOR = 'NUMERO_NOTA_{_Formulario}'
									AND TABELA = 'FAT_MOVIMENTO_CAPA'";

            long ProximoNumero = DbContext.ExecuteScalar<long>(strSqlUltimaNota, new { Empresa, Revenda, Formulario = _Formulario });

            // Checks the eleven numbers just below the next number. The decrement happens first,
            // so with ProximoNumero 1000 the loop tests 999 down to 989.
            for (int sqtdeCtrl = 0; sqtdeCtrl < 11; sqtdeCtrl++)
            {
                ProximoNumero--;

                string strSqlBuscaNota = @"SELECT NUMERO_NOTA_FISCAL
											FROM FAT_MOVIMENTO_CAPA
											WHERE EMPRESA = :Empresa
												AND REVENDA = :Revenda
												AND NUMERO_NOTA_FISCAL = :ProximoNumero
											ORDER BY NUMERO_NOTA_FISCAL DESC";

                var nroNotasDuplicado = DbContext.ExecuteScalar<long>(strSqlBuscaNota, new { Empresa, Revenda, ProximoNumero });

                // A number is listed only when the query returns a value above zero, meaning an
                // invoice with that number exists for the company and branch; each one is prefixed
                // by a space.
                if (nroNotasDuplicado > 0)
                {
                    nroNotas.Append(" " + ProximoNumero.ToString());
                }

                //Evitar de cair em loop interminavel
                if (sqtdeCtrl == 300)
                {
                    break;
                }
            }

            // When confirmation is requested, control leaves through the exception: code 208
            // carries the yes/no dialog listing those numbers, and Response is left unchanged.
            if (PerguntaOkModalidade)
            {
                BeltaroDialogConfirmationModel vBeltaroDialogModelSimNao = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Nessa modalidade informe o número de nota que foi reservado no cadastro de numeradores {nroNotas} série e data retroativa");
                throw new BeltaroException("Operação necessita de confirmação", "", httpCode: 208, dialog: vBeltaroDialogModelSimNao);
            }
            else
            {
                // Without confirmation, the series and number fields become editable so they can
                // be typed in.
                Response.Configuracao.HabilitaReadOnlySerie = false;
                Response.Configuracao.HabilitaReadOnlyNroNotaFiscal = false;
            }

        }

        #endregion

        #region 9 - ObterDadosDocImport

        /// <summary>
        /// Fetches import declaration data for a referenced invoice: item-level fields come from
        /// its items, and for vehicles the data comes from the follow-up sheet matched by chassis.
        /// </summary>
        public ObterDadosDocImportResponseModel ObterDadosDocImport(ObterDadosDocImportRequestModel pFiltro)
        {

            ValidationParameter(new ValidationParameterRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NfReferencialNota = pFiltro.NfReferencialNota,
                NfReferencialContador = pFiltro.NfReferencialContador,
            });

            if (string.IsNullOrWhiteSpace(pFiltro.NfReferencialSerie))
            {
                throw new BeltaroException(strNfReferencialSerie, null, httpCode: 412);
            }

            if (string.IsNullOrWhiteSpace(pFiltro.NfReferencialTransacao))
            {
                throw new BeltaroException(strNfReferencialTransacao, null, httpCode: 412);
            }

            // UNION needs matching column count and types, hence the cast of the exporter code to
            // text and the constant 0 for the addition discount in the vehicle branch. Identical
            // rows from both branches collapse into one.
            string strSql = @"SELECT FMI.NFE_NUMERO_DI NfeNumeroDi
									,FMI.NFE_DATA_DI NfeDataDi
									,FMI.NFE_COD_EXPORTADOR NfeCodExportador
									,FMI.NFE_UF_DESEMBARACO NfeUfDesembaraco
									,FMI.NFE_LOCAL_DESEMBARACO NfeLocalDesembaraco
									,FMI.NFE_DATA_DESEMBARACO NfeDataDesembaraco
									,FMI.NFE_NUMERO_ADICAO NfeNumeroAdicao
									,FMI.NFE_SEQ_ADICAO NfeSeqAdicao
									,FMI.NFE_CODITEM_FABRICANTE NfeCoditemFabricante
									,FMI.NFE_VAL_DESC_ADICAO NfeValDescAdicao
								FROM FAT_MOVIMENTO_ITEM FMI
								WHERE FMI.EMPRESA = :Empresa
									AND FMI.REVENDA = :Revenda
									AND FMI.NUMERO_NOTA_FISCAL = :NfReferencialNota
									AND FMI.SERIE_NOTA_FISCAL = :NfReferencialSerie
									AND FMI.TIPO_TRANSACAO = :NfReferencialTransacao
									AND FMI.CONTADOR = :NfReferencialContador

								UNION

								SELECT FS.DOC_IMPORTACAO NfeNumeroDi
									,FS.DTA_IMPORTACAO NfeDataDi
									,CAST(FS.COD_EXPORTADOR AS VARCHAR2(60)) NfeCodExportador
									,FS.UF_DESEMBARACO NfeUfDesembaraco
									,FS.MUNICIPIO_DESEMBARACO NfeLocalDesembaraco
									,FS.DTA_GUIA_IMPORTACAO NfeDataDesembaraco
									,FS.NFE_NUMERO_ADICAO NfeNumeroAdicao
									,FS.NFE_SEQ_ADICAO NfeSeqAdicao
									,FS.CHASSI_PAIS_ORIGEM NfeCoditemFabricante
									,0 NfeValDescAdicao
								FROM FAT_MOVIMENTO_VEICULO FMV
									,VEI_VEICULO VE
									,OFI_FICHA_SEGUIMENTO FS
								WHERE FMV.EMPRESA = :Empresa
									AND FMV.REVENDA = :Revenda
									AND FMV.NUMERO_NOTA_FISCAL = :NfReferencialNota
									AND FMV.SERIE_NOTA_FISCAL = :NfReferencialSerie
									AND FMV.TIPO_TRANSACAO = :NfReferencialTransacao
									AND FMV.CONTADOR = :NfReferencialContador
									AND VE.VEICULO = FMV.VEICULO
									AND VE.EMPRESA = FMV.EMPRESA
									AND FS.CHASSI = VE.CHASSI";

            // The request supplies all placeholders by property name.
            return DbContext.Obter<ObterDadosDocImportResponseModel>(strSql, pFiltro);
        }

        #endregion

    }
}
