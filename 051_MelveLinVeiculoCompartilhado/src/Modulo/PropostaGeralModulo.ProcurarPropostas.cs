/*
 * Searches vehicle sale proposals for one company and revenda by building a single SQL statement
 * step by step from the request's filters, running it through DbContext and enriching the rows it
 * returns. Before the main query, up to two helper queries read invoice contacts, and user
 * permissions and a company parameter decide whether an emission-date limit applies. Named values
 * go into one parameter object, objectParam, and CNPUtils.GetSqlInClauseEmpresaRevenda can replace
 * it with a new one, so every later addition must go to the current object. After the query, each
 * row gets its age in days, and rows of person type 'F' also get CPF padding, totals and option
 * lists.
 */
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class PropostaGeralModulo : BaseModulo
    {
        /// <summary>
        /// Returns every matching proposal in ConsultaPropostas, plus ValorTotal and
        /// PropostasSelecionadas, which are built only from rows whose Fisjur is 'F'. The request
        /// is changed in place: DataProcessamento is filled and truncated to a date. The SQL text
        /// is built in order (SELECT list, FROM and joins, WHERE filters, ORDER BY), and each
        /// fragment must land in the right section. Only the contact lists from the invoice
        /// lookups, the situation codes and a few fixed literals are written into the text. Every
        /// other request value is bound as a ":Name" parameter.
        /// </summary>
        public ProcurarPropostasResult ProcurarPropostas(ProcurarPropostasRequest request)
        {
            // Holds a comma-separated list of quoted situation codes. It stays empty when no
            // situation flag is 'S', and then no situation filter is added.
            var filtroSituacao = "";
            // Contact ids found by the invoice-number lookup. They are written directly into the
            // IN list near the end of the WHERE clause.
            var filtroContatos = "";
            var filtroContatosFinanciamento = "";

            // The DDX switch controls three things: the IdNegociacao column, the
            // VWB_DDX_NEGOCIACAO join aliased VDN, and the NegociacaoDDX filter. Any column or
            // filter that refers to VDN must sit behind this same flag, because the alias exists
            // only when the join is added.
            var integraDDX = new VwbParametroModulo().RetornaIntegraDDX(request.Empresa, request.Revenda) == 'S';
            // The brand read here is compared with 'TOYO' in three places: the client join, the
            // FirmOrder filter and, inside the SQL itself, the model and family lookups. All three
            // must agree on the brand value.
            var marca = new GerRevendaModulo(request.Empresa, request.Revenda).Marca;

            // Proposal age is measured from this value, which defaults to the current moment.
            // Truncating it to midnight makes the later day count whole-day based. For example, a
            // 10 March 15:30 processing date against a 3 March emission gives 7.
            request.DataProcessamento ??= DateTime.Now;
            request.DataProcessamento = request.DataProcessamento.Value.Date;

            // Each 'S' flag adds its situation code with a trailing comma. For example, Aberta and
            // Cancelada give "'0','8',". The codes match the labels decoded in the DesSituacao
            // CASE of the SELECT, so adding a new situation requires changing both places.
            if (request.Aberta == 'S')
            {
                filtroSituacao += "'0',";
            }
            if (request.Pendente == 'S')
            {
                filtroSituacao += "'1',";
            }
            if (request.AprovadaGer == 'S')
            {
                filtroSituacao += "'2',";
            }
            if (request.AprovadaFin == 'S')
            {
                filtroSituacao += "'5',";
            }
            if (request.NfEmitida == 'S')
            {
                filtroSituacao += "'7',";
            }
            if (request.Cancelada == 'S')
            {
                filtroSituacao += "'8',";
            }
            if (request.Encerrada == 'S')
            {
                filtroSituacao += "'9',";
            }

            // The comma-terminated code list is passed through CNPUtils.FiltroVirgula before it
            // becomes the P.SITUACAO IN list further down.
            filtroSituacao = CNPUtils.FiltroVirgula(filtroSituacao);

            // A user without permission 185 sees only proposals emitted after the
            // DTA_LIMITE_VER_PROPOSTA parameter date. When that parameter is not set for the
            // company and revenda, the user is treated as permitted, and no date filter is added.
            var permissaoEmpresaRevenda = new FuncoesGerais().PermissaoFuncao(request.Usuario, 185, null);
            // Always placed in objectParam, even when it stays null. It is referenced in the SQL
            // only when permissaoEmpresaRevenda is still false.
            DateTime? dtaLimiteVerProposta = null;
            if (!permissaoEmpresaRevenda)
            {
                dtaLimiteVerProposta = new VeiParametroModulo().ObterParametro<DateTime?>(request.Empresa, request.Revenda, "DTA_LIMITE_VER_PROPOSTA");
                if (dtaLimiteVerProposta == null)
                {
                    permissaoEmpresaRevenda = true;
                    dtaLimiteVerProposta = DateTime.Now.Date;
                }
            }

            // An invoice number is first turned into the contacts of the sale movements carrying
            // that invoice. The main query then matches proposals by contact, not by invoice.
            if (request.NumeroNota != null)
            {
                // The parameter object is built from the whole request, so :NumeroNota, :Empresa
                // and :Revenda resolve from the request's properties.
                var objectParamFiltroContato = CNPUtils.GetExpandibleObject(request);

                // The capa and vehicle movement rows are joined on all six key columns (company,
                // revenda, invoice number, series, counter and transaction type). As a result,
                // only invoices that carry a vehicle line give a contact.
                var strQueryFiltroContato = "SELECT FMC.CONTATO FROM FAT_MOVIMENTO_CAPA FMC, FAT_MOVIMENTO_VEICULO FMV  \n" +
                "				    WHERE FMC.NUMERO_NOTA_FISCAL  = :NumeroNota\n" +
                "				    AND   FMC.EMPRESA  = FMV.EMPRESA \n" +
                "				    AND   FMC.REVENDA  = FMV.REVENDA \n" +
                "				    AND   FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL \n" +
                "				    AND   FMC.SERIE_NOTA_FISCAL  = FMV.SERIE_NOTA_FISCAL \n" +
                "				    AND   FMC.CONTADOR           = FMV.CONTADOR \n" +
                "				    AND   FMC.TIPO_TRANSACAO     = FMV.TIPO_TRANSACAO ";

                SqlEmpresaRevendaResult sqlEmpresaRevenda = null;

                // When ConsiderarRevenda is 1, the invoice is matched on its origin company and
                // revenda (EMPRESA_ORIGEM, REVENDA_ORIGEM). Otherwise it is matched on its own
                // company and revenda. In both cases a non-empty RevendaSelecionado list replaces
                // the single :Empresa/:Revenda pair.
                if (request.ConsiderarRevenda == 1)
                {
                    if (!string.IsNullOrEmpty(request.RevendaSelecionado))
                    {
                        sqlEmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(request.RevendaSelecionado, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", objectParamFiltroContato);
                    }
                    else
                    {
                        strQueryFiltroContato += " AND FMC.EMPRESA_ORIGEM = :Empresa\n" +
                                  "					 AND FMC.REVENDA_ORIGEM = :Revenda ";
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(request.RevendaSelecionado))
                    {
                        sqlEmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(request.RevendaSelecionado, "FMC.EMPRESA", "FMC.REVENDA", objectParamFiltroContato);
                    }
                    else
                    {
                        strQueryFiltroContato += " AND FMC.EMPRESA = :Empresa\n" +
                                                 "	AND FMC.REVENDA = :Revenda ";
                    }
                }

                // GetSqlInClauseEmpresaRevenda was given the parameter object and returns its own
                // Parameter. That result replaces the object so the names used in its Command are
                // bound when the lookup runs.
                if (sqlEmpresaRevenda != null)
                {
                    strQueryFiltroContato += $" AND ({sqlEmpresaRevenda.Command}) ";
                    objectParamFiltroContato = sqlEmpresaRevenda.Parameter;
                }

                // The lookup returns contact values as strings. One contact can appear more than
                // once if several matching movements share it.
                var lstContatosFiltrados = DbContext.ObterListaScalar<string>(strQueryFiltroContato, 
                                                                              objectParamFiltroContato, 
                                                                              null);

                // Contacts are joined with a trailing comma, for example "12,45,". The result is
                // then passed through CNPUtils.FiltroVirgula. When nothing is found the list stays
                // empty, and the later IN filter is replaced by "1 = 0".
                foreach (var contato in lstContatosFiltrados)
                {
                    filtroContatos = filtroContatos + contato + ",";
                }

                filtroContatos = CNPUtils.FiltroVirgula(filtroContatos);
            }

            // Runs only when both billing dates are present. It uses the same contact lookup as
            // the invoice block, but filters on invoices whose transaction type is 'S' and whose
            // entry/exit date falls in the inclusive BETWEEN range. The revenda handling follows
            // the same ConsiderarRevenda rules.
            if (request.DataFaturamentoIniProposta != null && request.DataFaturamentoFimProposta != null)
            {
                var objectParamFiltroContatoFinanciamento = CNPUtils.GetExpandibleObject(request);

                var strQueryFiltroContatoFinanciamento =
@" SELECT FMC.CONTATO FROM FAT_MOVIMENTO_CAPA FMC, FAT_MOVIMENTO_VEICULO FMV, FAT_TIPO_TRANSACAO FTT 
							   WHERE FMC.EMPRESA             = FMV.EMPRESA 
							   AND   FMC.REVENDA             = FMV.REVENDA 
							   AND   FMC.NUMERO_NOTA_FISCAL  = FMV.NUMERO_NOTA_FISCAL 
							   AND   FMC.TIPO_TRANSACAO      = FMV.TIPO_TRANSACAO 
							   AND   FMC.SERIE_NOTA_FISCAL   = FMV.SERIE_NOTA_FISCAL 
							   AND   FMC.CONTADOR            = FMV.CONTADOR 
							   AND   FMC.TIPO_TRANSACAO      = FTT.TIPO_TRANSACAO 
							   AND   FTT.TIPO                = 'S'
							   AND   FMC.DTA_ENTRADA_SAIDA   BETWEEN :DataFaturamentoIniProposta AND :DataFaturamentoFimProposta ";

                SqlEmpresaRevendaResult sqlEmpresaRevenda = null;

                if (request.ConsiderarRevenda == 1)
                {
                    if (!string.IsNullOrEmpty(request.RevendaSelecionado))
                    {
                        sqlEmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(request.RevendaSelecionado, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", objectParamFiltroContatoFinanciamento);
                    }
                    else
                    {
                        strQueryFiltroContatoFinanciamento += " AND FMC.EMPRESA_ORIGEM = :Empresa\n" +
                                                              "					      AND FMC.REVENDA_ORIGEM = :Revenda ";
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(request.RevendaSelecionado))
                    {
                        sqlEmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(request.RevendaSelecionado, "FMC.EMPRESA", "FMC.REVENDA", objectParamFiltroContatoFinanciamento);
                    }
                    else
                    {
                        strQueryFiltroContatoFinanciamento += " AND FMC.EMPRESA = :Empresa\n" +
                                                              "		              AND FMC.REVENDA = :Revenda ";
                    }
                }

                // Here the returned parameter object is assigned before the IN clause text is
                // appended. The order of these two statements does not matter, since neither reads
                // the other.
                if (sqlEmpresaRevenda != null)
                {
                    objectParamFiltroContatoFinanciamento = sqlEmpresaRevenda.Parameter;
                    strQueryFiltroContatoFinanciamento += $" AND ({sqlEmpresaRevenda.Command}) ";
                }

                var lstContatosFiltradosFinanciamento = DbContext.ObterListaScalar<string>(strQueryFiltroContatoFinanciamento, 
                                                                                           objectParamFiltroContatoFinanciamento, 
                                                                                           null);

                // Builds the financing contact list the same way as filtroContatos, with a
                // trailing comma per contact. It is then passed through FiltroVirgula.
                foreach (var contato in lstContatosFiltradosFinanciamento)
                {
                    filtroContatosFinanciamento = filtroContatosFinanciamento + contato + ",";
                }

                filtroContatosFinanciamento = CNPUtils.FiltroVirgula(filtroContatosFinanciamento);
            }

            // The main query's parameters come from the listed request members plus the local
            // dtaLimiteVerProposta, so every ":Name" in strQuery must be one of these names. More
            // names are added only by GetSqlInClauseEmpresaRevenda and MontarParametrosLista,
            // which treat this object as an IDictionary<string, object>.
            var objectParam = CNPUtils.GetExpandibleObject(new
            {
                request.Empresa,
                request.Revenda,
                request.Usuario,
                request.Veiculo,
                request.Proposta,
                request.NumeroNota,
                request.Ficha,
                request.Chassi,
                request.Placa,
                request.Cliente,
                request.Avaliacao,
                request.DataEmissaoIniProposta,
                request.DataEmissaoFimProposta,
                request.DataFaturamentoIniProposta,
                request.DataFaturamentoFimProposta,
                request.VendedorSelecionado,
                request.ConsiderarRevenda,
                request.ValorCondPagto,
                request.NegociacaoDDX,
                dtaLimiteVerProposta
            });

            // Result columns are aliased to the ConsultaPropostaResult property names that
            // DbContext.ObterLista fills. A renamed alias therefore stops filling its property.
            // Most derived columns are correlated subqueries on P, V and C. Those subqueries are
            // evaluated per result row, which matters for cost on large searches.
            var strQuery = " SELECT \n" +
                      "	  FI.FICHA Ficha, \n" +
                      "	  P.FIRM_ORDER FirmOrder, \n" +
                      "	  C.CONTATO Contato, \n" +
                      "        P.EMPRESA Empresa,\n" +
                      "		P.REVENDA Revenda,\n" +
                      "		P.PROPOSTA Proposta,\n" +
                      "		P.VENDEDOR Vendedor,\n" +
                      "		P.NEGOCIACAO_FINAL NegociacaoFinal,\n" +
                      "		P.EMPRESA_VEICULO EmpresaVeiculo,\n" +
                      "		P.VEICULO Veiculo,\n" +
                      "		P.CONTATO Contato,\n" +
                      "		P.DTA_EMISSAO DtaEmissao,\n" +
                      "		P.SITUACAO Situacao,\n" +
                      "		P.DTA_APROVACAO_GERENTE DtaAprovacaoGerente,\n" +
                      "		P.DTA_APROVACAO_FINANCEIRO DtaAprovacaoFinanceiro,\n" +
                      "		P.OBSERVACAO_INTERNA ObservacaoInterna,\n" +
                      "		P.PEDIDO Pedido,\n" +
                      "		P.TIPO_VENDA TipoVenda,\n" +
                      "		P.VD_PAGA_FABRICA VdPagaFabrica,\n" +
                      "		P.PRIMEIRA_MOTO PrimeiraMoto,\n" +
                      "		P.MARCA_PRIMEIRA_MOTO MarcaPrimeiraMoto,\n" +
                      "		P.MODELO_MOTO_ANTERIOR ModeloMotoAnterior,\n" +
                      "		P.PEDIDO_FORD PedidoFord,\n" +
                      "		P.DESC_ARRENDATARIO DescArrendatario,\n" +
                      "		P.PROPOSTA_FIB PropostaFib,\n" +
                      "		P.LOG_RENAULT LogRenault,\n" +
                      "		P.CODTRIBUTACAO_VEICULO CodtributacaoVeiculo,\n" +
                      "		P.BANCO_PEDIDO BancoPedido,\n" +
                      "		P.OBSERVACAO Observacao,\n" +
                      "		P.PEDIDO_FABRICA PedidoFabrica,\n" +
                      "		P.COMENTARIOS Comentarios,\n" +
                      "		P.VEICULO_PREMIACAO VeiculoPremiacao,\n" +
                      "		P.USU_LIBERACAO_PORTARIA UsuLiberacaoPortaria,\n" +
                      "		P.DTA_LIBERACAO_PORTARIA DtaLiberacaoPortaria,\n" +
                      "		P.CLIENTE_USUARIO ClienteUsuario,\n" +
                      "		P.COD_RELAC_PROPRIETARIO CodRelacProprietario,\n" +
                      "		P.ORDEM_COMPRA_CLIENTE OrdemCompraCliente,\n" +
                      "		P.VAL_PRESENTE_VENDA ValPresenteVenda,\n" +
                      "		P.DTA_CALCULO_CUSTEIO DtaCalculoCusteio,\n" +
                      "		P.PRC_PUBLICO_VD PrcPublicoVd,\n" +
                      "		P.VLR_DESCONTO_VD VlrDescontoVd,\n" +
                      "		P.PER_DESCONTO_VD PerDescontoVd,\n" +
                      "		P.VLR_COMISSAO_VD VlrComissaoVd,\n" +
                      "		P.PER_COMISSAO_VD PerComissaoVd,\n" +
                      "		P.VLR_CORTESIA_VD VlrCortesiaVd,\n" +
                      "		P.NRO_PROCESSO_VD NroProcessoVd,\n" +
                      "		P.SEGMENTO_VD SegmentoVd,\n" +
                      "		P.NRO_NOTA_VD NroNotaVd,\n" +
                      "		P.DTA_BAIXA_VD DtaBaixaVd,\n" +
                      "		P.DTA_CHEGADA_FAB_VD DtaChegadaFabVd,\n" +
                      "		P.DTA_ENTREGA_VD DtaEntregaVd,\n" +
                      "		P.DTA_CREDITO_VD DtaCreditoVd,\n" +
                      "		P.OBSERVACAO_1_VD Observacao1Vd,\n" +
                      "		P.OBSERVACAO_2_VD Observacao2Vd,\n" +
                      "		P.DTA_ENTRADA_SAIDA_NFE DtaEntradaSaidaNfe,\n" +
                      "		P.MOTIVO_COMPRA MotivoCompra,\n" +
                      "		P.ID_CREDLINE IdCredline,\n" +
                      "		P.TRANSFERENCIA_AUTOMATICA TransferenciaAutomatica,\n" +
                      "		P.TIPO_INTEGRACAO_FI TipoIntegracaoFi,\n" +
                      "		P.ENVIADO_DATAMART EnviadoDatamart,\n" +
                      "		P.FIRM_ORDER FirmOrder,\n" +
                      "		P.CLIENTE_PROPRIETARIO ClienteProprietario,\n" +
                      "		P.CLIENTE_RESPONSAVEL ClienteResponsavel,\n" +
                      "		P.TIPO_PINTURA_VD TipoPinturaVd,\n" +
                      "		P.TIPO_VENDA_VD TipoVendaVd,\n" +
                      "		P.PROPOSTA_MASTER PropostaMaster,\n" +
                      "		P.COD_ITEM_PEDIDO_COMPRA CodItemPedidoCompra,\n" +
                      "		P.ID_INTEGRACAO IdIntegracao,\n" +
                      "		P.BARRAMENTO_INTEGRACAO BarramentoIntegracao,\n" +
                      "		P.NRO_SOLICITACAO NroSolicitacao,\n" +
                      "	  N.NEGOCIACAO Negociacao, \n" +
                      "	  L.CLIENTE Cliente, \n" +
                      "	  L.NOME Nome, \n" +
                      "	  (\n" +
                      "		CASE\n" +
                      "			WHEN (P.FIRM_ORDER = 'S') THEN 'N'\n" +
                      "			ELSE V.NOVO_USADO\n" +
                      "		END\n" +
                      "	  ) NovoUsado, \n" +
                      "	  COALESCE(\n" +
                      "		P.PRC_PUBLICO_VD, \n" +
                      "		(\n" +
                      "		  SELECT \n" +
                      "			CASE F.TIPO_PINTURA WHEN 'M' THEN COALESCE(M1.PRECO_PUBLICO, 0)+ COALESCE(M1.VAL_PINTURA_M, 0) WHEN 'P' THEN COALESCE(M1.PRECO_PUBLICO, 0)+ COALESCE(M1.VAL_PINTURA_P, 0) WHEN 'E' THEN COALESCE(M1.PRECO_PUBLICO, 0)+ COALESCE(M1.VAL_PINTURA_E, 0) ELSE COALESCE(M1.PRECO_PUBLICO, 0) END \n" +
                      "		  FROM \n" +
                      "			VEI_MODELO M1 \n" +
                      "		  WHERE \n" +
                      "			M1.EMPRESA = P.EMPRESA \n" +
                      "			AND M1.MODELO = COALESCE(V.MODELO, PV.MODELO)\n" +
                      "		)\n" +
                      "	  ) PrcPublicoVD1, \n" +
                      "	  N.VAL_DESCONTO ValDesconto, \n" +
                      "	  N.PER_DESCONTO PerDesconto, \n" +
                      "	  L.FISJUR Fisjur, \n" +
                      "	  (\n" +
                      "		CASE\n" +
                      "		WHEN (\n" +
                      "		  (L.fisjur = 'F')\n" +
                      "			OR (L.fisjur = 'O')\n" +
                      "		) THEN (\n" +
                      "		SELECT\n" +
                      "			max(\n" +
                      "			  CAST(\n" +
                      "				FPJ.CPF AS varchar(14)\n" +
                      "			  )\n" +
                      "			)\n" +
                      "		FROM\n" +
                      "			FAT_PESSOA_FISICA FPJ\n" +
                      "		WHERE\n" +
                      "			FPJ.cliente = L.CLIENTE\n" +
                      "		)\n" +
                      "		ELSE (\n" +
                      "		SELECT\n" +
                      "			max(FPJ.CGC)\n" +
                      "		FROM\n" +
                      "			FAT_PESSOA_JURIDICA FPJ\n" +
                      "		WHERE\n" +
                      "			FPJ.cliente = L.CLIENTE\n" +
                      "		)\n" +
                      "	END\n" +
                      "	  ) Cpfcnpj, \n" +
                      "	  E.NOME NomeVendedor, \n" +
                      "	  F.CHASSI Chassi, \n" +
                      "	  F.Placa, \n" +
                      "	  V.VAL_CUSTO_CONTABIL ValCustoContabil, \n" +
                      "	  CAST(P.DTA_EMISSAO AS DATE) DtaEmissao, \n" +
                      "	  COALESCE (\n" +
                      "		(\n" +
                      "	SELECT\n" +
                      "		MAX(FMC.DTA_ENTRADA_SAIDA)\n" +
                      "	FROM\n" +
                      "		FAT_MOVIMENTO_CAPA FMC\n" +
                      "	WHERE\n" +
                      "		FMC.EMPRESA = P.EMPRESA\n" +
                      "		AND FMC.REVENDA = P.REVENDA\n" +
                      "		AND FMC.CONTATO = P.CONTATO\n" +
                      "		), \n" +
                      "		V.Dta_Venda\n" +
                      "	  ) DtaVenda, \n" +
                      "	  COALESCE (\n" +
                      "		(\n" +
                      "	SELECT\n" +
                      "		MAX(FMC.NUMERO_NOTA_FISCAL)\n" +
                      "	FROM\n" +
                      "		FAT_MOVIMENTO_CAPA FMC\n" +
                      "	WHERE\n" +
                      "		FMC.EMPRESA = P.EMPRESA\n" +
                      "		AND FMC.REVENDA = P.REVENDA\n" +
                      "		AND FMC.CONTATO = P.CONTATO\n" +
                      "		), \n" +
                      "		V.NUMERO_NOTA_NFSAIDA\n" +
                      "	  ) NroNotaf, \n" +
                      "	  CASE\n" +
                      "		WHEN P.VEICULO IS NULL\n" +
                      "		OR P.VEICULO = '' THEN (\n" +
                      "		CASE\n" +
                      "			WHEN (\n" +
                      "			SELECT\n" +
                      "				GR.MARCA\n" +
                      "			FROM\n" +
                      "				GER_REVENDA GR\n" +
                      "			WHERE\n" +
                      "				GR.EMPRESA = P.EMPRESA\n" +
                      "				AND GR.REVENDA = P.REVENDA\n" +
                      "		) = 'TOYO' THEN (\n" +
                      "			SELECT\n" +
                      "				M.DES_MODELO\n" +
                      "			FROM\n" +
                      "				VEI_MODELO M,\n" +
                      "				VEI_PEDIDO VP\n" +
                      "			WHERE\n" +
                      "				VP.EMPRESA = M.EMPRESA\n" +
                      "				AND VP.MODELO = M.MODELO\n" +
                      "				AND VP.EMPRESA = P.EMPRESA\n" +
                      "				AND VP.REVENDA_ORIGEM = P.REVENDA\n" +
                      "				AND VP.PEDIDO = P.PEDIDO\n" +
                      "		)\n" +
                      "			ELSE (\n" +
                      "			SELECT\n" +
                      "				M.DES_MODELO\n" +
                      "			FROM\n" +
                      "				VEI_MODELO M,\n" +
                      "				VEI_PROPOSTA_VEICULO R\n" +
                      "			WHERE\n" +
                      "				R.EMPRESA = M.EMPRESA\n" +
                      "				AND R.MODELO = M.MODELO\n" +
                      "				AND R.EMPRESA = P.EMPRESA\n" +
                      "				AND R.REVENDA = P.REVENDA\n" +
                      "				AND R.PROPOSTA = P.PROPOSTA\n" +
                      "		)\n" +
                      "		END\n" +
                      "	  )\n" +
                      "		ELSE (\n" +
                      "		SELECT\n" +
                      "			M.DES_MODELO\n" +
                      "		FROM\n" +
                      "			VEI_MODELO M,\n" +
                      "			VEI_VEICULO V\n" +
                      "		WHERE\n" +
                      "			V.EMPRESA = M.EMPRESA\n" +
                      "			AND V.MODELO = M.MODELO\n" +
                      "			AND V.EMPRESA = P.EMPRESA\n" +
                      "			AND V.VEICULO = P.VEICULO\n" +
                      "	  )\n" +
                      "	END DesModelo, \n" +
                      "	  CASE\n" +
                      "		WHEN P.VEICULO IS NULL\n" +
                      "		OR P.VEICULO = '' THEN (\n" +
                      "		CASE\n" +
                      "			WHEN (\n" +
                      "			SELECT\n" +
                      "				GR.MARCA\n" +
                      "			FROM\n" +
                      "				GER_REVENDA GR\n" +
                      "			WHERE\n" +
                      "				GR.EMPRESA = P.EMPRESA\n" +
                      "				AND GR.REVENDA = P.REVENDA\n" +
                      "		) = 'TOYO' THEN (\n" +
                      "			SELECT\n" +
                      "				VF.DES_FAMILIA\n" +
                      "			FROM\n" +
                      "				VEI_MODELO M,\n" +
                      "				VEI_FAMILIA VF,\n" +
                      "				VEI_PEDIDO VP\n" +
                      "			WHERE\n" +
                      "				VP.EMPRESA = M.EMPRESA\n" +
                      "				AND VP.MODELO = M.MODELO\n" +
                      "				AND VP.EMPRESA = P.EMPRESA\n" +
                      "				AND VP.REVENDA_ORIGEM = P.REVENDA\n" +
                      "				AND VP.PEDIDO = P.PEDIDO\n" +
                      "				AND M.EMPRESA = VF.EMPRESA\n" +
                      "				AND M.FAMILIA = VF.FAMILIA\n" +
                      "		)\n" +
                      "			ELSE (\n" +
                      "			SELECT\n" +
                      "				VF.DES_FAMILIA\n" +
                      "			FROM\n" +
                      "				VEI_MODELO M,\n" +
                      "				VEI_FAMILIA VF,\n" +
                      "				VEI_PROPOSTA_VEICULO R\n" +
                      "			WHERE\n" +
                      "				R.EMPRESA = M.EMPRESA\n" +
                      "				AND R.MODELO = M.MODELO\n" +
                      "				AND R.EMPRESA = P.EMPRESA\n" +
                      "				AND R.REVENDA = P.REVENDA\n" +
                      "				AND R.PROPOSTA = P.PROPOSTA\n" +
                      "				AND M.EMPRESA = VF.EMPRESA\n" +
                      "				AND M.FAMILIA = VF.FAMILIA\n" +
                      "		)\n" +
                      "		END\n" +
                      "	  )\n" +
                      "		ELSE (\n" +
                      "		SELECT\n" +
                      "			VF.DES_FAMILIA\n" +
                      "		FROM\n" +
                      "			VEI_MODELO M,\n" +
                      "			VEI_FAMILIA VF,\n" +
                      "			VEI_VEICULO V\n" +
                      "		WHERE\n" +
                      "			V.EMPRESA = M.EMPRESA\n" +
                      "			AND V.MODELO = M.MODELO\n" +
                      "			AND V.EMPRESA = P.EMPRESA\n" +
                      "			AND V.VEICULO = P.VEICULO\n" +
                      "			AND M.EMPRESA = VF.EMPRESA\n" +
                      "			AND M.FAMILIA = VF.FAMILIA\n" +
                      "	  )\n" +
                      "	END DesFamilia, \n" +
                      "	  CASE\n" +
                      "		P.SITUACAO WHEN '0' THEN 'Aberta'\n" +
                      "		WHEN '1' THEN 'Pendente'\n" +
                      "		WHEN '2' THEN 'Aprovada(Ger)'\n" +
                      "		WHEN '5' THEN 'Aprovada(Fin)'\n" +
                      "		WHEN '7' THEN 'NF Emitida'\n" +
                      "		WHEN '8' THEN 'Cancelada'\n" +
                      "		WHEN '9' THEN 'Encerrada'\n" +
                      "	END DesSituacao, \n" +
                      "	  (\n" +
                      "	SELECT\n" +
                      "		LOGIN\n" +
                      "	FROM\n" +
                      "		GER_USUARIO\n" +
                      "	WHERE\n" +
                      "		USUARIO = N.USU_GERENCIAL\n" +
                      "	  ) UsuGerencial, \n" +
                      "	  CAST(N.DTA_APR_GERENCIAL AS DATE) DtaAprGerencial, \n" +
                      "	  CAST(N.DTA_APR_FINANCEIRA AS DATE) DtaAprFinanceira, \n" +
                      "	  CASE\n" +
                      "		WHEN P.SITUACAO = '8' THEN (\n" +
                      "		SELECT\n" +
                      "			CAST(P1.DTA_PROVIDENCIA AS DATE)\n" +
                      "		FROM\n" +
                      "			CAC_PROVIDENCIA P1\n" +
                      "		WHERE\n" +
                      "			P1.EMPRESA = C.EMPRESA\n" +
                      "			AND P1.REVENDA = C.REVENDA\n" +
                      "			AND P1.CONTATO = C.CONTATO\n" +
                      "			AND P1.PROVIDENCIA = (\n" +
                      "			SELECT\n" +
                      "				MAX(P2.PROVIDENCIA)\n" +
                      "			FROM\n" +
                      "				CAC_PROVIDENCIA P2\n" +
                      "			WHERE\n" +
                      "				P2.EMPRESA = P1.EMPRESA\n" +
                      "				AND P2.REVENDA = P1.REVENDA\n" +
                      "				AND P2.CONTATO = P1.CONTATO\n" +
                      "				AND (P2.COD_ATIVIDADE <> 'DES' or P2.COD_ATIVIDADE is null)\n" +
                      "		  )\n" +
                      "	  )\n" +
                      "	END DtaCancelamento, \n" +
                      "	  CASE\n" +
                      "		WHEN P.SITUACAO = '8' THEN (\n" +
                      "		SELECT\n" +
                      "			U1.LOGIN\n" +
                      "		FROM\n" +
                      "			CAC_PROVIDENCIA P1,\n" +
                      "			GER_USUARIO U1\n" +
                      "		WHERE\n" +
                      "			P1.USUARIO = U1.USUARIO\n" +
                      "			AND P1.EMPRESA = C.EMPRESA\n" +
                      "			AND P1.REVENDA = C.REVENDA\n" +
                      "			AND P1.CONTATO = C.CONTATO\n" +
                      "			AND P1.PROVIDENCIA = (\n" +
                      "			SELECT\n" +
                      "				MAX(P2.PROVIDENCIA)\n" +
                      "			FROM\n" +
                      "				CAC_PROVIDENCIA P2\n" +
                      "			WHERE\n" +
                      "				P2.EMPRESA = P1.EMPRESA\n" +
                      "				AND P2.REVENDA = P1.REVENDA\n" +
                      "				AND P2.CONTATO = P1.CONTATO\n" +
                      "				AND (P2.COD_ATIVIDADE <> 'DES' or P2.COD_ATIVIDADE is null)\n" +
                      "		  )\n" +
                      "	  )\n" +
                      "	END UsuCancelamento, \n" +
                      "	  CASE\n" +
                      "		WHEN P.NEGOCIACAO_FINAL IS NULL THEN (\n" +
                      "		SELECT\n" +
                      "			SUM(VAL_PAGAMENTO)\n" +
                      "		FROM\n" +
                      "			VEI_PAGAMENTO\n" +
                      "		WHERE\n" +
                      "			EMPRESA = P.EMPRESA\n" +
                      "			AND REVENDA = P.REVENDA\n" +
                      "			AND PROPOSTA = P.PROPOSTA\n" +
                      "			AND NEGOCIACAO = 1\n" +
                      "	  )\n" +
                      "		ELSE (\n" +
                      "		SELECT\n" +
                      "			SUM(VAL_PAGAMENTO)\n" +
                      "		FROM\n" +
                      "			VEI_PAGAMENTO\n" +
                      "		WHERE\n" +
                      "			EMPRESA = P.EMPRESA\n" +
                      "			AND REVENDA = P.REVENDA\n" +
                      "			AND PROPOSTA = P.PROPOSTA\n" +
                      "			AND NEGOCIACAO = P.NEGOCIACAO_FINAL\n" +
                      "	  )\n" +
                      "	END Pagamentos, \n" +
                      "	  COALESCE(\n" +
                      "		COALESCE(\n" +
                      "		  (\n" +
                      "			SELECT \n" +
                      "			  DES_COR \n" +
                      "			FROM \n" +
                      "			  VEI_COR \n" +
                      "			WHERE \n" +
                      "			  EMPRESA = V.EMPRESA \n" +
                      "			  AND COR = V.COR\n" +
                      "		  ), \n" +
                      "		  (\n" +
                      "			SELECT \n" +
                      "			  V.DES_COR \n" +
                      "			FROM \n" +
                      "			  VEI_PROPOSTA vp, \n" +
                      "			  VEI_PEDIDO vp2, \n" +
                      "			  VEI_COR v \n" +
                      "			WHERE \n" +
                      "			  vp.empresa = P.EMPRESA \n" +
                      "			  AND vp.revenda = P.REVENDA \n" +
                      "			  AND vp.proposta = P.PROPOSTA \n" +
                      "			  AND vp2.empresa = vp.empresa \n" +
                      "			  AND vp2.pedido = vp.pedido \n" +
                      "			  AND v.EMPRESA = P.EMPRESA \n" +
                      "			  AND v.cor = vp2.cor\n" +
                      "		  )\n" +
                      "		), \n" +
                      "		(\n" +
                      "		  SELECT \n" +
                      "			V.DES_COR \n" +
                      "		  FROM \n" +
                      "			VEI_PROPOSTA_VEICULO VPV, \n" +
                      "			VEI_COR V \n" +
                      "		  WHERE \n" +
                      "			VPV.EMPRESA = P.EMPRESA \n" +
                      "			AND VPV.REVENDA = P.REVENDA \n" +
                      "			AND VPV.PROPOSTA = P.PROPOSTA \n" +
                      "			AND VPV.EMPRESA = V.EMPRESA \n" +
                      "			AND VPV.COR = V.COR\n" +
                      "		)\n" +
                      "	  ) DesCor, \n" +
                      "	  (\n" +
                      "	SELECT\n" +
                      "		vci.DES_COR\n" +
                      "	FROM\n" +
                      "		VEI_PROPOSTA vp,\n" +
                      "		VEI_PEDIDO vp2,\n" +
                      "		VEI_COR_INTERNA vci\n" +
                      "	WHERE\n" +
                      "		vp.empresa = P.EMPRESA\n" +
                      "		AND vp.revenda = P.REVENDA\n" +
                      "		AND vp.proposta = P.PROPOSTA\n" +
                      "		AND vp2.empresa = vp.empresa\n" +
                      "		AND vp2.pedido = vp.pedido\n" +
                      "		AND vci.EMPRESA = P.EMPRESA\n" +
                      "		AND vci.cor = vp2.COR_INTERNA\n" +
                      "	  ) DesCorInterna, \n" +
                      "	  S.DES_SEGMENTO DesSegmento, \n" +
                      "	  V.OPCIONAIS Opcionais, \n" +
                      "	  COALESCE(VS.SITUACAO, '-') SituacaoVeiculo ";

            // Appended before the FROM text so the column stays in the SELECT list. It relies on
            // the VDN join added after the other joins under the same flag.
            if(integraDDX)
            {
                strQuery += " , VDN.ID_NEGOCIACAO IdNegociacao ";
            }

            // C and E are inner joins, so a proposal without a matching CAC_CONTATO or
            // FAT_VENDEDOR row is dropped. The FAT_CLIENTE join is left open here, because its ON
            // clause depends on the brand.
            strQuery += " FROM VEI_PROPOSTA P\n" +
                            "       INNER JOIN (SELECT EMPRESA, REVENDA, CONTATO, CLIENTE, DEPARTAMENTO FROM CAC_CONTATO) C\n" +
                            "             ON (P.EMPRESA  = C.EMPRESA AND\n" +
                            "                 P.REVENDA  = C.REVENDA AND\n" +
                            "                 P.CONTATO  = C.CONTATO)\n" +
                            "       INNER JOIN (SELECT EMPRESA, REVENDA, VENDEDOR, NOME, USUARIO FROM FAT_VENDEDOR) E\n" +
                            "             ON (P.EMPRESA  = E.EMPRESA AND\n" +
                            "                 P.REVENDA  = E.REVENDA AND\n" +
                            "                 P.VENDEDOR = E.VENDEDOR)\n" +
                            "\n" +
                            "       INNER JOIN FAT_CLIENTE L ";

            // For the 'TOYO' brand, the client comes from the proposal's CLIENTE_PROPRIETARIO and
            // falls back to the contact's client when that is null. Other brands always use the
            // contact's client. This choice decides which client the Cliente filter and the
            // Cpfcnpj column refer to.
            strQuery += marca == "TOYO" ? " ON (coalesce(P.CLIENTE_PROPRIETARIO,C.CLIENTE)  = L.CLIENTE) " : " ON (C.CLIENTE  = L.CLIENTE) ";

            // Outer joins keep proposals that have no vehicle, negotiation, segment, ficha or
            // vehicle situation, and those columns come back null. F is reached only through
            // V.CHASSI, so F is null whenever V is null. Each matching row in a left-joined table
            // gives its own result row.
            strQuery += "      LEFT OUTER JOIN VEI_PROPOSTA_VEICULO PV\n\n" +
                            "	              ON (PV.EMPRESA = P.EMPRESA AND\n" +
                            "	                  PV.REVENDA = P.REVENDA AND\n" +
                            "	                  PV.PROPOSTA = P.PROPOSTA)\n" +
                            "	        LEFT OUTER JOIN VEI_VEICULO V\n" +
                            "	              ON (P.EMPRESA_VEICULO = V.EMPRESA)\n" +
                            "	              AND(P.VEICULO         = V.VEICULO)\n" +
                            "	        LEFT OUTER JOIN OFI_FICHA_SEGUIMENTO F\n" +
                            "	             ON (V.CHASSI = F.CHASSI)\n" +
                            "	        LEFT OUTER JOIN VEI_NEGOCIACAO N\n" +
                            "	              ON (P.EMPRESA  = N.EMPRESA  AND\n" +
                            "	                  P.REVENDA  = N.REVENDA  AND\n" +
                            "	                  P.PROPOSTA = N.PROPOSTA AND\n" +
                            "	                  P.NEGOCIACAO_FINAL = N.NEGOCIACAO)\n" +
                            "	        LEFT OUTER JOIN FAT_SEGMENTO S\n" +
                            "	             ON (S.SEGMENTO = P.SEGMENTO_VD)\n" +
                            "	        LEFT OUTER JOIN CAC_FICHA FI\n" +
                            "	              ON (FI.EMPRESA  = P.EMPRESA AND\n" +
                            "	                  FI.REVENDA  = P.REVENDA AND\n" +
                            "	                  FI.CONTATO_PRINCIPAL  = P.CONTATO)\n" +
                            "	        LEFT OUTER JOIN VEI_SITUACAO VS \n" +
                            "	              ON (V.EMPRESA = VS.EMPRESA \n" +
                            "	                  AND V.SITUACAO = VS.SITUACAO) ";
            // This join must follow the other joins and come before WHERE. The NegociacaoDDX
            // filter and the IdNegociacao column depend on the VDN alias it introduces.
            if (integraDDX)
            {
                strQuery += "  left outer join VWB_DDX_NEGOCIACAO VDN \n" +
                            " on (VDN.EMPRESA  = P.EMPRESA \n" +
                            " and VDN.REVENDA  = P.REVENDA \n" +
                            " and VDN.PROPOSTA = P.PROPOSTA) ";
            }
            // Every later fragment starts with AND, which works because this base condition always
            // opens the WHERE clause. It also always excludes situation 'I', whatever situation
            // flags are set.
            strQuery += " WHERE P.SITUACAO <> 'I' ";

            if (!string.IsNullOrEmpty(request.Ficha))
            {
                strQuery += " AND FI.FICHA = :Ficha ";
            }

            // The FirmOrder flag is honoured only for the 'TOYO' brand. For other brands it is
            // ignored.
            if (marca == "TOYO" && request.FirmOrder == 'S')
            {
                strQuery += " AND P.FIRM_ORDER = 'S' ";
            }

            // When ConsiderarRevenda is 1, proposals are not filtered by their own company and
            // revenda. Instead they are filtered by whether the seller's user has a default
            // (PADRAO = 'S') GER_USUARIO_REVENDA entry in the chosen company and revenda.
            if (request.ConsiderarRevenda == 1)
            {
                if (!string.IsNullOrEmpty(request.RevendaSelecionado))
                {
                    // The IN clause is built on GUR columns and then placed inside the subquery.
                    // Its returned Parameter becomes the new objectParam, so later parameter
                    // additions (departments, segments) must go to the reassigned object.
                    var sqlEmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(request.RevendaSelecionado, "GUR.EMPRESA", "GUR.REVENDA", objectParam);
                    strQuery += $"  and E.USUARIO = (select max(USUARIO) \n" +
                                $"			                       from   GER_USUARIO_REVENDA GUR \n" +
                                $"			                       where  GUR.PADRAO = 'S'\n" +
                                $"			                       and ( {sqlEmpresaRevenda.Command})\n" +
                                $"			                       and    GUR.USUARIO = E.USUARIO ) ";

                    objectParam = sqlEmpresaRevenda.Parameter;
                }
                else
                {
                    strQuery += "  and E.USUARIO = (select USUARIO \n" +
                                "                   from   GER_USUARIO_REVENDA GUR \n" +
                                "                   where  GUR.PADRAO = 'S'\n" +
                                "								  and GUR.EMPRESA  = :Empresa\n" +
                                "								  and  GUR.REVENDA  = :Revenda\n" +
                                "								  and    GUR.USUARIO = E.USUARIO ) ";
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(request.RevendaSelecionado))
                {
                    // The proposal's own EMPRESA and REVENDA are matched against the
                    // RevendaSelecionado list. The returned parameters replace objectParam before
                    // any later list parameters are added.
                    var sqlEmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(request.RevendaSelecionado, "P.EMPRESA", "P.REVENDA", objectParam);
                    strQuery += $" AND ({sqlEmpresaRevenda.Command}) ";
                    objectParam = sqlEmpresaRevenda.Parameter;
                }
                else
                {
                    strQuery += " AND P.EMPRESA = :Empresa\n" +
                                "		   AND P.REVENDA = :Revenda ";
                }
            }

            if (request.Proposta != null)
            {
                strQuery += " AND P.PROPOSTA = :Proposta ";
            }

            // When the invoice lookup returned no contact, no proposal can match.
            if (request.NumeroNota != null)
            {
                strQuery += string.IsNullOrEmpty(filtroContatos) ? " AND 1 = 0 " : $" AND C.CONTATO IN ({filtroContatos}) ";
            }

            if (!string.IsNullOrEmpty(request.DepartamentoSelecionado))
            {
                // The department list is bound as numbered parameters rather than inlined. This
                // call comes after any objectParam reassignment above, so its values reach the
                // object that is actually executed.
                strQuery += $" AND C.DEPARTAMENTO IN ({MontarParametrosLista(request.DepartamentoSelecionado, "DepartamentoSelecionado", objectParam)}) ";
            }

            if (!string.IsNullOrEmpty(request.SegmentoSelecionado))
            {
                // Segments follow the same pattern, using names SegmentoSelecionado0,
                // SegmentoSelecionado1 and so on. These cannot collide with the department names
                // because the prefix differs.
                strQuery += $" AND P.SEGMENTO_VD in ({MontarParametrosLista(request.SegmentoSelecionado, "SegmentoSelecionado", objectParam)}) ";
            }

            if (!string.IsNullOrEmpty(request.VendedorSelecionado))
            {
                strQuery += " AND E.VENDEDOR = :VendedorSelecionado ";
            }

            // The emission bounds are independent and inclusive, so either one can be given alone
            // to get an open-ended range.
            if (request.DataEmissaoIniProposta != null)
            {
                strQuery += " AND P.DTA_EMISSAO >= :DataEmissaoIniProposta ";
            }

            if (request.DataEmissaoFimProposta != null)
            {
                strQuery += " AND P.DTA_EMISSAO <= :DataEmissaoFimProposta ";
            }

            // Set only for a user without permission 185 whose company has DTA_LIMITE_VER_PROPOSTA
            // configured. The comparison is strict, so proposals emitted exactly at the limit are
            // hidden.
            if (!permissaoEmpresaRevenda)
            {
                strQuery += "  AND  P.DTA_EMISSAO > :dtaLimiteVerProposta ";
            }

            // Keeps proposals that have an evaluation row with the given Avaliacao. The proposal's
            // own columns are not involved.
            if (request.Avaliacao != null)
            {
                strQuery += " AND EXISTS \n" +
                              "			     (SELECT AVALIACAO FROM VEI_AVALIACAO_PROPOSTA \n" +
                              "		       WHERE EMPRESA  = P.EMPRESA \n" +
                              "		         AND REVENDA  = P.REVENDA \n" +
                              "		         AND PROPOSTA = P.PROPOSTA \n" +
                              "		         AND AVALIACAO = :Avaliacao) ";
            }

            // Matches a payment of exactly ValorCondPagto in the final negotiation. When
            // NEGOCIACAO_FINAL is null, negotiation 1 is used instead, the same fallback the
            // Pagamentos column applies.
            if (request.ValorCondPagto != null)
            {
                strQuery += " AND EXISTS \n" +
                              "			 (SELECT PROPOSTA FROM VEI_PAGAMENTO \n" +
                              "		       WHERE EMPRESA  = P.EMPRESA \n" +
                              "		         AND REVENDA  = P.REVENDA \n" +
                              "		         AND PROPOSTA = P.PROPOSTA \n" +
                              "		         AND NEGOCIACAO = COALESCE(P.NEGOCIACAO_FINAL,1) \n" +
                              "		         AND VAL_PAGAMENTO = :ValorCondPagto ) ";
            }

            // TipoVenda selects which billing evidence the date range is checked against. Values 0
            // and 1 use the vehicle's DTA_VENDA. Value 2 requires the proposal's contact to have a
            // finalised ('F') sale-type ('S') invoice that is the vehicle's outgoing invoice and
            // falls in the range. Any other value, including null, accepts either that invoice
            // test or a direct-sale note number above zero with DTA_VENDA in range.
            if (request.DataFaturamentoIniProposta != null)
            {
                if (request.TipoVenda == 0 || request.TipoVenda == 1)
                {
                    strQuery += " AND  V.DTA_VENDA BETWEEN :DataFaturamentoIniProposta AND :DataFaturamentoFimProposta ";
                }
                else if (request.TipoVenda == 2)
                {
                    strQuery += " AND P.CONTATO IN ( \n\n" +
                                "					   SELECT FMC.CONTATO FROM FAT_MOVIMENTO_CAPA FMC, FAT_MOVIMENTO_VEICULO FMV, FAT_TIPO_TRANSACAO FTT, VEI_VEICULO VV \n" +
                                "				 WHERE FMC.EMPRESA = P.EMPRESA  \n" +
                                "				 AND   FMC.REVENDA             = P.REVENDA \n" +
                                "				 AND   FMC.CONTATO             = P.CONTATO \n" +
                                "				 AND   FMC.EMPRESA             = FMV.EMPRESA \n" +
                                "				 AND   FMC.REVENDA             = FMV.REVENDA \n" +
                                "				 AND   FMC.NUMERO_NOTA_FISCAL  = FMV.NUMERO_NOTA_FISCAL \n" +
                                "				 AND   FMC.TIPO_TRANSACAO      = FMV.TIPO_TRANSACAO \n" +
                                "				 AND   FMC.SERIE_NOTA_FISCAL   = FMV.SERIE_NOTA_FISCAL \n" +
                                "				 AND   FMC.CONTADOR            = FMV.CONTADOR \n" +
                                "				 AND   FMC.EMPRESA             = VV.EMPRESA_NFSAIDA \n" +
                                "				 AND   FMC.REVENDA             = VV.REVENDA_NFSAIDA \n" +
                                "				 AND   FMC.NUMERO_NOTA_FISCAL  = VV.NUMERO_NOTA_NFSAIDA \n" +
                                "				 AND   FMC.SERIE_NOTA_FISCAL   = VV.SERIE_NOTA_FISCAL_NFSAIDA \n" +
                                "				 AND   FMC.TIPO_TRANSACAO      = VV.TIPO_TRANSACAO_NFSAIDA \n" +
                                "				 AND   FMC.CONTADOR            = VV.CONTADOR_NFSAIDA \n" +
                                "				 AND   FMC.TIPO_TRANSACAO      = FTT.TIPO_TRANSACAO \n" +
                                "				 AND   FTT.TIPO                = 'S'\n" +
                                "				 AND   FMC.STATUS              = 'F'\n" +
                                "				 AND   FMC.DTA_ENTRADA_SAIDA   BETWEEN :DataFaturamentoIniProposta AND :DataFaturamentoFimProposta ) ";
                }
                else
                {
                    strQuery += " AND ((P.CONTATO IN ( \n" +
                                "                    SELECT FMC.CONTATO FROM FAT_MOVIMENTO_CAPA FMC, FAT_MOVIMENTO_VEICULO FMV, FAT_TIPO_TRANSACAO FTT, VEI_VEICULO VV \n" +
                                "                  WHERE FMC.EMPRESA = P.EMPRESA  \n" +
                                "                  AND   FMC.REVENDA             = P.REVENDA \n" +
                                "                  AND   FMC.CONTATO             = P.CONTATO \n" +
                                "                  AND   FMC.EMPRESA             = FMV.EMPRESA \n" +
                                "                  AND   FMC.REVENDA             = FMV.REVENDA \n" +
                                "                  AND   FMC.NUMERO_NOTA_FISCAL  = FMV.NUMERO_NOTA_FISCAL \n" +
                                "                  AND   FMC.TIPO_TRANSACAO      = FMV.TIPO_TRANSACAO \n" +
                                "                  AND   FMC.SERIE_NOTA_FISCAL   = FMV.SERIE_NOTA_FISCAL \n" +
                                "                  AND   FMC.CONTADOR            = FMV.CONTADOR \n" +
                                "                  AND   FMC.EMPRESA             = VV.EMPRESA_NFSAIDA \n" +
                                "                  AND   FMC.REVENDA             = VV.REVENDA_NFSAIDA \n" +
                                "                  AND   FMC.NUMERO_NOTA_FISCAL  = VV.NUMERO_NOTA_NFSAIDA \n" +
                                "                  AND   FMC.SERIE_NOTA_FISCAL   = VV.SERIE_NOTA_FISCAL_NFSAIDA \n" +
                                "                  AND   FMC.TIPO_TRANSACAO      = VV.TIPO_TRANSACAO_NFSAIDA \n" +
                                "                  AND   FMC.CONTADOR            = VV.CONTADOR_NFSAIDA \n" +
                                "                  AND   FMC.TIPO_TRANSACAO      = FTT.TIPO_TRANSACAO \n" +
                                "                  AND   FTT.TIPO                = 'S'\n" +
                                "                  AND   FMC.STATUS              = 'F'\n" +
                                "                  AND   FMC.DTA_ENTRADA_SAIDA   BETWEEN :DataFaturamentoIniProposta AND \n" +
                                "                                                              :DataFaturamentoFimProposta ))\n" +
                                "       OR (V.NUMERO_NOTA_VENDA_DIRETA > 0 AND V.DTA_VENDA BETWEEN :DataFaturamentoIniProposta AND \n" +
                                "                                                              :DataFaturamentoFimProposta )) ";
                }
            }

            // The situation codes come only from the fixed literals appended above, which is why
            // they can be written into the text instead of bound.
            if (!string.IsNullOrEmpty(filtroSituacao))
            {
                strQuery += $" AND P.SITUACAO IN ({filtroSituacao}) ";
            }

            // The TipoVenda codes map to P.TIPO_VENDA values: 0 to 'D', 1 to 'F' and 2 to 'N'. Any
            // other value adds no filter here, although it still affected the billing-date branch
            // above.
            if (request.TipoVenda != null)
            {
                switch (request.TipoVenda)
                {
                    case 0:
                        strQuery += " AND P.TIPO_VENDA = 'D' ";
                        break;
                    case 1:
                        strQuery += " AND P.TIPO_VENDA = 'F' ";
                        break;
                    case 2:
                        strQuery += " AND P.TIPO_VENDA = 'N' ";
                        break;
                }
            }

            // A proposal counts as new or used if any of its proposal vehicles has that NOVO_USADO
            // value, or if the linked VEI_VEICULO row does. A proposal with one 'N' and one 'U'
            // vehicle therefore matches both choices.
            if (request.NovoUsado != null)
            {
                switch (request.NovoUsado)
                {
                    case 0: // NOVO
                        strQuery += "  AND (P.PROPOSTA IN (SELECT PROPOSTA FROM VEI_PROPOSTA_VEICULO\n" +
                                      "                      WHERE P.EMPRESA  = EMPRESA\n" +
                                      "                        AND P.REVENDA  = REVENDA\n" +
                                      "                        AND P.PROPOSTA = PROPOSTA\n" +
                                      "                        AND NOVO_USADO = 'N')\n" +
                                      "	                  OR (V.NOVO_USADO = 'N')) ";
                        break;
                    case 1: // USADO
                        strQuery += "  AND (P.PROPOSTA IN (SELECT PROPOSTA FROM VEI_PROPOSTA_VEICULO\n" +
                                      "                     WHERE P.EMPRESA  = EMPRESA\n" +
                                      "                       AND P.REVENDA  = REVENDA\n" +
                                      "                       AND P.PROPOSTA = PROPOSTA\n" +
                                      "                       AND NOVO_USADO = 'U')\n" +
                                      "	                  OR (V.NOVO_USADO = 'U')) ";
                        break;
                }
            }

            if (request.TipoProposta != null)
            {
                switch (request.TipoProposta)
                {
                    // The 'SEMVEICULO' fallback turns a missing VEI_VEICULO join into a comparable
                    // value. A proposal whose P.VEICULO points to no vehicle row therefore counts
                    // as without a vehicle.
                    case 0: // COM VEICULO
                        strQuery += " and (coalesce(V.VEICULO,'SEMVEICULO') <> 'SEMVEICULO' ) ";
                        break;
                    case 1: // SEM VEICULO
                        strQuery += " and (coalesce(V.VEICULO,'SEMVEICULO') = 'SEMVEICULO' ) ";
                        break;
                }
            }

            // Plate and chassis are compared against F, the follow-up ficha reached through the
            // vehicle. A proposal with a vehicle but no ficha row is therefore excluded by these
            // filters.
            if (!string.IsNullOrEmpty(request.Placa))
            {
                strQuery += "  AND F.PLACA = :Placa ";
            }

            if (!string.IsNullOrEmpty(request.Chassi))
            {
                // LIKE is used as given: no wildcards are added, so without '%' or '_' in Chassi
                // this acts as an exact match.
                strQuery += "  AND F.CHASSI LIKE :Chassi ";
            }

            if (!string.IsNullOrEmpty(request.Veiculo))
            {
                strQuery += "  AND P.VEICULO = :Veiculo ";
            }

            // A user without permission 394 sees only proposals whose seller is linked to their
            // own user. This filter is combined with any seller chosen through
            // VendedorSelecionado.
            if (!new FuncoesGerais().PermissaoFuncao(request.Usuario, 394, null))
            {
                strQuery += " AND E.USUARIO = :Usuario ";
            }

            // Guarded by the same flag as the VDN join. Without the join, a value in NegociacaoDDX
            // would refer to an unknown alias.
            if (integraDDX && !string.IsNullOrEmpty(request.NegociacaoDDX))
            {
                strQuery += " and VDN.ID_NEGOCIACAO = :NegociacaoDDX ";
            }

            if (request.Cliente != null)
            {
                strQuery += " AND L.CLIENTE = :Cliente ";
            }

            // Sorting by proposal number gives the result list and PropostasSelecionadas a stable
            // ascending order.
            strQuery += " ORDER BY P.PROPOSTA";

            var result = DbContext.ObterLista<ConsultaPropostaResult>(strQuery, objectParam);

            var propostaresult = new ProcurarPropostasResult();

            foreach (var item in result)
            {
                // The whole-day difference between the truncated processing date and the emission
                // date. An emission later than the processing date gives a negative count.
                item.DiasProposta = (Convert.ToDateTime(request.DataProcessamento) - item.DtaEmissao).Days;
                // Only rows of person type 'F' are padded, summed into ValorTotal, listed in
                // PropostasSelecionadas and given option lists. Rows of other types are returned
                // unchanged apart from DiasProposta.
                if (item.Fisjur == 'F')
                {
                    // A CPF whose trimmed length is not 11 is left-padded with zeros to 11
                    // characters. For example, "1234567890" becomes "01234567890". Values longer
                    // than 11 characters are left unchanged by PadLeft.
                    if (!string.IsNullOrEmpty(item.Cpfcnpj) && item.Cpfcnpj.Trim().Length != 11)
                    {
                        item.Cpfcnpj = item.Cpfcnpj.PadLeft(11, '0');
                    }

                    propostaresult.ValorTotal = propostaresult.ValorTotal + item.Pagamentos;
                    // Each proposal is added with a trailing comma, for example "101,102,". The
                    // list is cleaned after the loop.
                    propostaresult.PropostasSelecionadas += $"{item.Proposta},";

                    // When the vehicle's Opcionais column is empty, the options are rebuilt from
                    // the proposal's chosen options. This runs one extra query per such row.
                    if (string.IsNullOrEmpty(item.Opcionais))
                    {
                        string RetornaOpcionaisString = "";
                        // strQuery is reused here, because the main query has already run. The
                        // edition join is an outer join, so options are listed even without a
                        // matching model edition for the vehicle's model year.
                        strQuery = "select   m.opcional_pub des_OPCIONAL \n\n" +
                                    "		    from vei_proposta_opc_veic p  \n" +
                                    "		   inner join vei_proposta_veiculo v  \n" +
                                    "		      on (v.empresa = p.empresa and v.revenda = p.revenda  \n" +
                                    "		      and v.proposta = p.proposta) \n" +
                                    "		   inner join vei_opcional_modelo m   \n" +
                                    "		      on (m.empresa = p.empresa and m.modelo = p.modelo \n" +
                                    "		          and m.opcional = p.opcional)  \n" +
                                    "		   inner join vei_opcional o      \n" +
                                    "		      on (o.opcional = m.opcional)  \n" +
                                    "		    left outer join vei_opcional_modelo_edicao e      \n" +
                                    "		      on (e.empresa = p.empresa  and e.modelo = p.modelo     \n" +
                                    "		           and e.opcional = p.opcional       \n" +
                                    "		          and e.ano_modelo = v.ano_modelo   \n" +
                                    "		          and e.edicao = v.edicao)      \n" +
                                    "		   where p.EMPRESA = :Empresa\n" +
                                    "		   and   p.REVENDA = :Revenda\n" +
                                    "		   and   p.PROPOSTA = :Proposta";

                        // The row itself is the parameter object, so :Empresa, :Revenda and
                        // :Proposta resolve from that row's Empresa, Revenda and Proposta
                        // properties.
                        var lstOpcionaisProposta = DbContext.ObterListaScalar<string>(strQuery, item, null);

                        // Option names are joined with a bare comma, for example "AR,DIRECAO". A
                        // separator is written only after the first name, so no trailing comma
                        // remains. No options gives an empty string.
                        foreach (var opcional in lstOpcionaisProposta)
                        {
                            if (!string.IsNullOrEmpty(RetornaOpcionaisString))
                            {
                                RetornaOpcionaisString += ",";
                            }

                            RetornaOpcionaisString += opcional;
                        }

                        item.Opcionais = RetornaOpcionaisString;
                    }
                }
            }

            // Passed through FiltroVirgula only when at least one 'F' row was seen. Otherwise the
            // property keeps whatever value the new ProcurarPropostasResult started with.
            if (!string.IsNullOrEmpty(propostaresult.PropostasSelecionadas))
            {
                propostaresult.PropostasSelecionadas = CNPUtils.FiltroVirgula(propostaresult.PropostasSelecionadas);
            }

            // The full row list is returned, including rows whose type is not 'F', which did not
            // add to ValorTotal or PropostasSelecionadas.
            propostaresult.ConsultaPropostas = result;

            return propostaresult;
        }

        /// <summary>
        /// Binds each comma-separated entry of lista as its own named parameter and returns the
        /// placeholder list for an IN clause. Spaces and single quotes are trimmed from each entry,
        /// so "'A', 'B'" with prefix "X" stores X0 = "A" and X1 = "B" and returns ":X0,:X1". An
        /// empty entry such as the middle one in "A,,B" is bound as an empty string. The dictionary
        /// indexer overwrites any existing key with the same name, and callers never pass a null
        /// list because they check it first.
        /// </summary>
        private static string MontarParametrosLista(string lista, string prefixo, IDictionary<string, object> parametros)
        {
            var nomes = new List<string>();
            foreach (var valor in lista.Split(','))
            {
                // Names are numbered from zero by the current count, so they are unique within one
                // call. Distinct prefixes keep separate calls from overwriting each other.
                var nome = $"{prefixo}{nomes.Count}";
                parametros[nome] = valor.Trim().Trim('\'');
                nomes.Add(":" + nome);
            }
            return string.Join(",", nomes);
        }
    }
}
