/*
 * Fetches a client's parts-counter negotiation lines for a date range, each with its pending-part
 * follow-ups. ObterNegociacao first settles the range: by default it runs from the first day of
 * the month three months back until now. It then picks the counter contacts to include. The three
 * monthly menu origins must send one contact. Every other origin takes the client's contacts found
 * by ObterContatosDoCliente, or else the single latest contact from
 * ObterUltimoContatoEmNegociacao. Both contact queries share the open-ended SQL fragment from
 * ObterSqlConsultaContatos. For every line returned, ObterDetalheProvidencias runs one more query
 * to attach its follow-ups.
 */
using MelveLin.DTO.Models.VEP;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Application.VEP.Modulo
{
    public class NegociacaoModulo : BaseModulo
    {
        /// <summary>
        /// Returns early with only the date range set when no contact can be found for a
        /// non-monthly origin. An explicit DataInicial or DataFinal in the request overrides the
        /// default on that side.
        /// </summary>
        public NegociacaoClienteResponse ObterNegociacao(NegociacaoClienteRequest dados)
        {
            // Sets the day to 1 at midnight. A call in the fifth month therefore starts from day 1
            // of the second month. A call in the second month rolls back to day 1 of the eleventh
            // month of the previous year.
            DateTime dataInicial = (DateTime.Now.AddMonths(-3)); //Buscar sempre 3 meses
            dataInicial = new DateTime(dataInicial.Year, dataInicial.Month, 1, 0, 0, 0);
            var retorno = new NegociacaoClienteResponse
            {
                DataInicial = dados.DataInicial ?? dataInicial,
                DataFinal = dados.DataFinal ?? DateTime.Now
            };


            // The effective start date is written back into the request object, which is also the
            // parameter source for every query below.
            dados.DataInicial = retorno.DataInicial;

            // These three origins list one contact chosen by the caller, not all of the client's
            // contacts.
            bool ehAcompanharMes = dados.CodigoOrigem == (int)CodigoOrigemOperacaoEnum.AgendaMes || dados.CodigoOrigem == (int)CodigoOrigemOperacaoEnum.EmAndamentoMes || dados.CodigoOrigem == (int)CodigoOrigemOperacaoEnum.EnviadosExpedicaoMes;
            string contatos = null;

            if (ehAcompanharMes)
            {
                // Null and zero are both rejected, so the `:Contato` filter further down always
                // has a real value on this path.
                if ((dados.Contato ?? 0) == 0)
                {
                    throw new BeltaroException("Para  menu 'Agenda', 'Em andamento', 'Enviados para expedição', é necessário enviar o contato!", null, 503);
                }
            }
            else
            {
                // The contact search uses the response's date range, which already has the
                // defaults applied, not the raw request dates.
                contatos = ObterContatosDoCliente(dados, retorno);

                if (string.IsNullOrEmpty(contatos))
                {
                    // The fallback is not limited by the start date. Only the response's
                    // DataInicial is moved to that contact's date; the request keeps the earlier
                    // start.
                    NegociacaoContatoModel ultimoContatoEmNegociacao = ObterUltimoContatoEmNegociacao(dados);
                    if (ultimoContatoEmNegociacao != null)
                    {
                        contatos = ultimoContatoEmNegociacao.Contato.ToString();
                        retorno.DataInicial = ultimoContatoEmNegociacao.DataContato;
                    }
                    else
                    {
                        // If the client has no contact at all, ListaNegociacao is not assigned on
                        // this path.
                        return retorno;
                    }
                }
            }

            // The query mixes ANSI joins with comma joins. Its WHERE clause, completed below,
            // links PIE and TBR to the counter rows. :Empresa and :Revenda are bound from the
            // request.
            string sqlBase = @"Select
						PP.EMPRESA Empresa,
						PP.REVENDA Revenda,
						PP.USUARIO Usuario,
						PP.ATENDE_BALCAO AtendeBalcao,
						PP.ITEM_ESTOQUE ItemEstoque,
						PP.ORDEM Ordem,
						PP.QTDE_DISPONIVEL QtdeDisponivel,
						PP.QUANTIDADE Quantidade,
						PP.VAL_TOTAL ValTotal,
						PP.VAL_DESCONTO ValDesconto,
						PP.VAL_UNITARIO ValUnitario,
						PP.NRO_SOLICITA_CREDITO NroSolicitaCredito,
						PP.SOLICITACAO Solicitacao,
						PIE.CODIGO_TRIBUTACAO_S CodigoTributacaoS,
						PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
						PIE.DES_ITEM_ESTOQUE DesItemEstoque,
						PP.VAL_IPI ValIpi,
						PP.BASE_IPI BaseIpi,						
						PIE.UNIDADE_MEDIDA UnidadeMedida
					from
						PEC_ITEM_ESTOQUE PIE
					left outer join PEC_CLASS_FISCAL PCF on
						(PCF.CLASSIFICACAO = PIE.POSICAO_FISCAL
						and PCF.COD_SEGMENTO_NCM = PIE.COD_SEGMENTO_NCM),
						PEC_ITEM_RELACAO TBR,
						PEC_PECA_BALCAO PP
					left outer join PEC_ITEM_REVENDA PIR ON
						(PP.EMPRESA = PIR.EMPRESA
						AND PP.REVENDA = PIR.REVENDA
						AND PP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
					where
						PP.EMPRESA = PIE.EMPRESA
						and PP.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
						and PP.EMPRESA = :Empresa
						and PP.REVENDA = :Revenda";

            // On reaching this point, either the monthly path holds a non-zero Contato or
            // `contatos` is a non-empty list. Because of that, the IN list is never empty. Its
            // values come from Int64 contact numbers joined with commas, for example "101,205".
            if (dados.Contato.HasValue && ehAcompanharMes)
            {
                sqlBase += " and PP.ATENDE_BALCAO = :Contato";
            }
            else
            {
                sqlBase += " and PP.ATENDE_BALCAO in (" + contatos + ")";
            }
            // The leading tab keeps the appended text separated from the previous condition.
            sqlBase += @"	and TBR.EMPRESA = PP.EMPRESA
						and TBR.ITEM_PUBLICO = PP.ITEM_ESTOQUE
						and TBR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE";

            // Makes one query for the lines, then one follow-up query per line in the loop below.
            // The cost therefore grows with the number of lines.
            retorno.ListaNegociacao = DbContext.ObterLista<NegociacaoClienteModel>(sqlBase, dados);
            //popula itens com providencias
            foreach (var itemNegociacao in retorno.ListaNegociacao)
            {
                // Follow-ups are matched on company, branch, counter contact and stock item of
                // each line. No seller filter is passed.
                itemNegociacao.ListaItensProvidencia = ObterDetalheProvidencias(dados.Empresa, dados.Revenda, itemNegociacao.AtendeBalcao, itemNegociacao.ItemEstoque);

                if (itemNegociacao.ListaItensProvidencia.Count > 0)
                {
                    // Only the 'S' case is set here. Lines with no follow-up keep whatever default
                    // the model gives the flag.
                    itemNegociacao.IconePossuiProvidencia = 'S';
                }
            }
            return retorno;
        }

        /// <summary>
        /// Status codes '0' to '9' are turned into text labels inside the SQL, and any other code
        /// yields null. The INNER joins to contact, attendance and seller drop pending parts that
        /// lack those records. NE1 supplies the purchase invoice through the linked order item. The
        /// seller filter is added only when `vendedor` is greater than zero.
        /// </summary>
        private List<ProvidenciaModel> ObterDetalheProvidencias(int empresa, int revenda, Int64 contato, int itemEstoque, int vendedor = 0)
        {
            string sql = @"SELECT
						OPP.EMPRESA Empresa,
						OPP.REVENDA Revenda,
						OPP.CONTATO Contato,
						OPP.ITEM_ESTOQUE ItemEstoque,
						OPP.QUANTIDADE Quantidade,
						CASE
							STATUS_PROVIDENCIA WHEN '0' THEN 'Em Aberto'
							WHEN '1' THEN 'Aguardando Confirmação de Transf.'
							WHEN '2' THEN 'Aguardando Recebimento de Transf.'
							WHEN '3' THEN 'Aguardando Recebimento de Compra'
							WHEN '4' THEN 'Concluida'
							WHEN '5' THEN 'Item Recebido'
							WHEN '6' THEN 'Item Recebido Parcialmente'
							WHEN '7' THEN 'Item Requisitado'
							WHEN '8' THEN 'Item Devolvido ao Estoque'
							WHEN '9' THEN 'Item Cancelado'
						END StatusProvidencia,
						OPP.PEDIDO Pedido,
						NE1.NUMERO_NOTA_FISCAL NotaFiscalCompra ,
						NE1.SERIE_NOTA_FISCAL SerieNotaFiscalCompra ,
						NE1.DTA_ENTRADA_SAIDA DataNotaFiscalCompra ,
						OPP.OBSERVACAO Observacao
					FROM
						OFI_PECA_PENDENTE OPP
					INNER JOIN PEC_ITEM_ESTOQUE PIE ON
						(PIE.EMPRESA = OPP.EMPRESA
						AND PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE)
					INNER JOIN CAC_CONTATO CC ON
						(CC.EMPRESA = OPP.EMPRESA
						AND CC.REVENDA = OPP.REVENDA
						AND CC.CONTATO = OPP.CONTATO)
					INNER JOIN OFI_ATENDIMENTO OA ON
						(OA.EMPRESA = CC.EMPRESA
						AND OA.REVENDA = CC.REVENDA
						AND OA.CONTATO = CC.CONTATO)
					INNER JOIN FAT_VENDEDOR FV on
						(FV.EMPRESA = OA.EMPRESA
						AND FV.REVENDA = OA.REVENDA
						AND FV.VENDEDOR = OA.VENDEDOR)
					LEFT JOIN PEC_PEDIDO PP ON
						(PP.EMPRESA = OPP.EMPRESA
						AND PP.REVENDA = OPP.REVENDA_PEDIDO
						AND PP.PEDIDO = OPP.PEDIDO)
					LEFT JOIN PEC_ITEM_PEDIDO PIP ON
						(PIP.EMPRESA = PP.EMPRESA
						AND PIP.REVENDA = PP.REVENDA
						AND PIP.PEDIDO = PP.PEDIDO
						AND PIP.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE)
					LEFT JOIN (
						SELECT
							FMC.DTA_ENTRADA_SAIDA,
							FMC.EMPRESA,
							FMC.REVENDA,
							FMC.NUMERO_NOTA_FISCAL,
							FMC.SERIE_NOTA_FISCAL,
							FMC.TIPO_TRANSACAO,
							FMC.CONTADOR,
							FMI.ITEM_ESTOQUE,
							FMI.PEDIDO
						FROM
							FAT_MOVIMENTO_ITEM FMI
						INNER JOIN FAT_MOVIMENTO_CAPA FMC ON
							(FMC.EMPRESA = FMI.EMPRESA
							AND FMC.REVENDA = FMI.REVENDA
							AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
							AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
							AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
							AND FMC.CONTADOR = FMI.CONTADOR)) NE1 ON
						(NE1.EMPRESA = PIP.EMPRESA
						AND NE1.REVENDA = PIP.REVENDA
						AND NE1.PEDIDO = PIP.PEDIDO
						AND NE1.ITEM_ESTOQUE = PIP.ITEM_ESTOQUE)
					LEFT JOIN (
						SELECT
							FMC.DTA_ENTRADA_SAIDA,
							FMC.EMPRESA,
							FMC.REVENDA,
							FMC.NUMERO_NOTA_FISCAL,
							FMC.SERIE_NOTA_FISCAL,
							FMC.TIPO_TRANSACAO,
							FMC.CONTADOR,
							FMI.ITEM_ESTOQUE,
							FMI.PEDIDO,
							FMC.CONTATO
						FROM
							FAT_MOVIMENTO_ITEM FMI
						INNER JOIN FAT_MOVIMENTO_CAPA FMC ON
							(FMC.EMPRESA = FMI.EMPRESA
							AND FMC.REVENDA = FMI.REVENDA
							AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
							AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
							AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
							AND FMC.CONTADOR = FMI.CONTADOR)) NS1 ON
						(NS1.EMPRESA = OPP.EMPRESA
						AND NS1.REVENDA = OPP.REVENDA
						AND NS1.CONTATO = OPP.CONTATO
						AND NS1.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE)
					WHERE
						OPP.EMPRESA = :empresa
						AND OPP.REVENDA = :revenda
						AND OPP.CONTATO = :contato
						AND OPP.ITEM_ESTOQUE = :itemEstoque";

            if (vendedor > 0)
                sql += " AND OA.VENDEDOR = :vendedor";

            // Parameters bind by name. `vendedor` is always in the object, even when the SQL has
            // no placeholder for it.
            return DbContext.ObterLista<ProvidenciaModel>(sql, new
            {
                empresa,
                revenda,
                contato,
                itemEstoque,
                vendedor
            });

        }

        /// <summary>
        /// Returns the distinct counter contacts of the client in the given period as one
        /// comma-separated string, sorted in ascending order. It returns an empty string when none
        /// are found, and ObterNegociacao checks for that. The period bounds are rendered as
        /// literals by CNPUtils.DataPSql in the dialect chosen here. :Empresa and :Cliente are
        /// bound from the request.
        /// </summary>
        public string ObterContatosDoCliente(NegociacaoClienteRequest dados, NegociacaoClienteResponse data)
        {
            var isSqlServer = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // The fragment leaves the trailing EXISTS subquery and the IN list open. The two date
            // conditions therefore apply to CAC inside EXISTS, and the final "))" closes both.
            string sql = $@"select	distinct(pp.atende_balcao)
						from
							PEC_ITEM_ESTOQUE PIE
						left outer join PEC_CLASS_FISCAL PCF on
							(PCF.CLASSIFICACAO = PIE.POSICAO_FISCAL
							and PCF.COD_SEGMENTO_NCM = PIE.COD_SEGMENTO_NCM),
							PEC_ITEM_RELACAO TBR, PEC_PECA_BALCAO PP 
							{ObterSqlConsultaContatos()}
									and CAC.DTA_CONTATO >= {CNPUtils.DataPSql(data.DataInicial, isSqlServer)}
									and CAC.DTA_CONTATO <= {CNPUtils.DataPSql(data.DataFinal, isSqlServer)}))
						order by
							PP.ATENDE_BALCAO";

            var contatos = DbContext.ObterListaScalar<Int64>(sql, dados);

            return string.Join(',', contatos.ToArray());
        }

        /// <summary>
        /// Finds the most recent contact of the client without a lower date bound. The fragment is
        /// closed right away with "))", so the optional DataFinal bound applies to the outer CAC
        /// left-joined on the contact number. Descending order puts the newest contact date first.
        /// </summary>
        private NegociacaoContatoModel ObterUltimoContatoEmNegociacao(NegociacaoClienteRequest dados)
        {
            var sql = @"select	distinct(pp.atende_balcao) Contato,
								CAC.DTA_CONTATO DataContato
						from
							PEC_ITEM_ESTOQUE PIE
						left outer join PEC_CLASS_FISCAL PCF on
							(PCF.CLASSIFICACAO = PIE.POSICAO_FISCAL
							and PCF.COD_SEGMENTO_NCM = PIE.COD_SEGMENTO_NCM),
							PEC_ITEM_RELACAO TBR,
							PEC_PECA_BALCAO PP
							left join CAC_CONTATO CAC on 
							(CAC.CONTATO = PP.ATENDE_BALCAO) " + ObterSqlConsultaContatos() + ")) ";

            if (dados.DataFinal.HasValue)
            {
                sql += " and CAC.DTA_CONTATO <= :DataFinal ";
            }

            sql += " order by CAC.DTA_CONTATO desc";

            var contato = DbContext.Obter<NegociacaoContatoModel>(sql, dados);

            return contato;
        }

        /// <summary>
        /// Returns an unfinished SQL tail and never a full statement. It filters counter rows whose
        /// "empresa|revenda|contato" key belongs to a client contact with origin 'P' and situation
        /// not 'F'. No counter row of that contact may have MOTIVO set. The text ends inside an
        /// open EXISTS, so callers must append their conditions and close two parentheses. For
        /// example, company 1, branch 23, contact 4 gives "1|23|4", and the separator keeps it
        /// distinct from company 12, branch 3.
        /// </summary>
        private string ObterSqlConsultaContatos()
        {
            return @" LEFT OUTER JOIN PEC_ITEM_REVENDA PIR ON (
                         PP.EMPRESA = PIR.EMPRESA
                         AND PP.REVENDA = PIR.REVENDA
                         AND PP.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                       )
                       WHERE
                         PP.EMPRESA = PIE.EMPRESA
                         AND PP.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                         AND TBR.EMPRESA = PP.EMPRESA
                         AND TBR.ITEM_PUBLICO = PP.ITEM_ESTOQUE
                         AND TBR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                         AND CONCAT(
                           CONCAT(
                             CONCAT(
                               CONCAT(PP.EMPRESA, '|'),
                               PP.REVENDA
                             ),
                             '|'
                           ),
                           PP.ATENDE_BALCAO
                         ) IN (
                           SELECT
                             CONCAT(
                               CONCAT(
                                 CONCAT(
                                   CONCAT(CAC.EMPRESA, '|'),
                                   CAC.REVENDA
                                 ),
                                 '|'
                               ),
                               CAC.CONTATO
                             )
                           FROM
                             GER_USUARIO GUR,
                             CAC_ORIGEM_TRAFEGO COT,
                             FAT_CLIENTE CLI
                             LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = CLI.CLIENTE),
                             CAC_CONTATO CAC
                             LEFT JOIN CAC_AGENDA_PESQUISA CAP ON (
                               CAP.EMPRESA = CAC.EMPRESA
                               AND CAP.REVENDA = CAC.REVENDA
                               AND CAP.AGENDA_PESQUISA = CAC.AGENDA_PESQUISA
                             )
                           WHERE
                             CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                             AND CAC.CLIENTE = CLI.CLIENTE
                             AND CAC.EMPRESA = COT.EMPRESA
                             AND CAC.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO
                             AND CAC.ORIGEM = 'P'
                             AND PP.EMPRESA = :Empresa
                             AND CAC.SITUACAO <> 'F'
                             AND CAC.CLIENTE = :Cliente
                             AND NOT EXISTS (
                               SELECT
                                 FE.CONTATO
                               FROM
                                 PEC_PECA_BALCAO PPB
                                 LEFT JOIN FAT_EXPEDICAO FE ON (
                                   PPB.EMPRESA = FE.EMPRESA
                                   AND PPB.REVENDA = FE.REVENDA
                                   AND PPB.ATENDE_BALCAO = FE.CONTATO
                                 )
                               WHERE
                                 PPB.EMPRESA = CAC.EMPRESA
                                 AND PPB.REVENDA = CAC.REVENDA
                                 AND PPB.ATENDE_BALCAO = CAC.CONTATO
                                 AND (PPB.MOTIVO IS NOT NULL)
                             )
                             AND EXISTS (
                               SELECT
                                 CAC.CONTATO
                               FROM
                                 PEC_PECA_BALCAO PPB
                               WHERE
                                 PPB.EMPRESA = CAC.EMPRESA
                                 AND PPB.REVENDA = CAC.REVENDA
                                 AND PPB.ATENDE_BALCAO = CAC.CONTATO ";
        }
    }
}
