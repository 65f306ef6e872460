/*
 * Builds and runs the SQL behind a vehicle proposal's financing and payment data, inside a partial
 * module class that reaches the database through DbContext. Two methods return nearly identical
 * SQL texts that list every payment of one negotiation, translating each payment-condition letter
 * into another code. The lookup methods run short parameterised queries: an open proposal for a
 * vehicle, the finance company on a lien negotiation, the newest proposal in a given state,
 * contacts with or without proposals, and proposal links to orders and files.
 * ConsultaPropostaPorFinanceira assembles a report query from separate field, FROM, WHERE and
 * ORDER BY strings, using MontaSqlLucroBrutoProposta for optional per-proposal sums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.DTO;
using Dapper;
using MelveLin.Geral.Modulo;
using MelveLin.Utils;
using MelveLin.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.Contabilidade.Modulo;
using System.Net.Mail;
using System.Net.Mime;
using QRCoder;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Seguranca;
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Arquivos;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Returns SQL only; the caller runs it and must bind :Empresa, :Revenda, :Proposta and
        /// :negociacao. It yields one row per VEI_PAGAMENTO of the negotiation, with CL_TIPO_PAGTO
        /// translated from FAT_CONDICAO_PAGAMENTO.TIPO_PAGTO.
        /// </summary>
        string GetSQLFormaPgtoproposta()
        {
            // Any letter not listed in the CASE falls to '12'. Only 'N' rows carry finance
            // company, CNPJ (CGC), installment count and value, plus CL_VAL_ENTRADA, the sum of
            // every non-'N' payment in the same negotiation. Example: 10000 paid under 'A' and
            // 40000 under 'N' gives the 'N' row CL_VAL_ENTRADA 10000 and the 'A' row NULL. Only
            // 'V' rows carry the appraised used vehicle's model, value, plate and model year,
            // reached through VEI_AVALIACAO_PROPOSTA by the payment's AVALIACAO.
            string txtSql = @"select                         
                         case  FCP.TIPO_PAGTO         
                          WHEN 'A' THEN '2' 
                          WHEN 'C' THEN 'C' 
                          WHEN 'N' THEN '8' 
                          WHEN 'O' THEN '12'	
                          WHEN 'R' THEN '5' 
                          WHEN 'T' THEN '5' 
                          WHEN 'V' THEN '11' 
                          ELSE '12' END AS CL_TIPO_PAGTO, 
                        VPGTO.VAL_PAGAMENTO AS CL_VAL_PAGAMENTO,
                        case when FCP.TIPO_PAGTO = 'N' then  FCF.NOME ELSE NULL END AS CL_FINANCEIRA,
                        case when FCP.TIPO_PAGTO = 'N' then  FPJF.CGC ELSE NULL END AS CL_FINANCEIRA_CNPJ, 
                        case when FCP.TIPO_PAGTO = 'N' then  VN.QTD_PARCELAS ELSE NULL END AS CL_QTD_PARCELAS ,  
                        case when FCP.TIPO_PAGTO = 'N' then  VN.VAL_PARCELAS ELSE NULL END AS CL_VAL_PARCELAS,                        
                        case when FCP.TIPO_PAGTO = 'N' then  
                        (SELECT sum(VPGTO2.VAL_PAGAMENTO) 
                                     FROM VEI_PAGAMENTO VPGTO2 
                                     INNER JOIN FAT_CONDICAO_PAGAMENTO FCP2 ON (   VPGTO2.EMPRESA = FCP2.EMPRESA   
																	                      	   and VPGTO2.CONDICAO = FCP2.CONDICAO 
																	    	                  	   and FCP2.TIPO_PAGTO not in ('N') )
                                     WHERE VPGTO2.EMPRESA    = VPGTO.EMPRESA  
			                      	   and VPGTO2.REVENDA    = VPGTO.REVENDA 
            			          	   and VPGTO2.PROPOSTA   = VPGTO.PROPOSTA 
                      			   and VPGTO2.NEGOCIACAO = VPGTO.NEGOCIACAO )
                      ELSE NULL END AS CL_VAL_ENTRADA,
                      case when FCP.TIPO_PAGTO = 'V' then VA.MODELO ELSE NULL END AS CL_VEI_USADO, 
                      case when FCP.TIPO_PAGTO = 'V' then VA.VAL_AVALIACAO ELSE NULL END AS CL_VEI_USADO_VAL, 
                      case when FCP.TIPO_PAGTO = 'V' then VA.PLACA ELSE NULL END AS CL_VEI_USADO_PLACA,
                      case when FCP.TIPO_PAGTO = 'V' then VA.ANO_MODELO ELSE NULL END AS CL_VEI_USADO_ANO 
                    FROM  VEI_PROPOSTA VP                                                                         
                      	INNER JOIN VEI_NEGOCIACAO VN ON 
                      	      (
                      	        VN.EMPRESA    = VP.EMPRESA    and
                     	        VN.REVENDA    = VP.REVENDA    and
                      	        VN.PROPOSTA   = VP.PROPOSTA                         	        
                      	      )
                      	INNER JOIN VEI_PAGAMENTO VPGTO  ON (            VPGTO.EMPRESA        =  VN.EMPRESA 
                      	      						    and VPGTO.REVENDA    =  VN.REVENDA 
						                            	and VPGTO.PROPOSTA   =  VN.PROPOSTA 
						                            	and VPGTO.NEGOCIACAO =  VN.NEGOCIACAO)
                        INNER JOIN FAT_CONDICAO_PAGAMENTO FCP  ON ( VPGTO.EMPRESA = FCP.EMPRESA and VPGTO.CONDICAO = FCP.CONDICAO ) 
                        LEFT JOIN  VEI_AVALIACAO_PROPOSTA VAP  ON (VAP.EMPRESA = VP.EMPRESA AND VAP.REVENDA = VP.REVENDA  AND VAP.PROPOSTA = VP.PROPOSTA AND VPGTO.AVALIACAO = VAP.AVALIACAO AND VAP.EMPRESA = VPGTO.EMPRESA )
                        LEFT JOIN VEI_AVALIACAO VA ON ( VA.EMPRESA = VAP.EMPRESA  AND VAP.AVALIACAO = VA.AVALIACAO)
                        LEFT JOIN FAT_CLIENTE FCF  ON ( FCF.CLIENTE = VN.FINANCEIRA )                                               
                        LEFT OUTER JOIN  FAT_PESSOA_JURIDICA FPJF on (FCF.CLIENTE = FPJF.CLIENTE)
                        where  VP.EMPRESA    =  :Empresa
                      	   and VP.REVENDA    =  :Revenda
                      	   and VP.PROPOSTA   =  :Proposta
                      	   and VN.NEGOCIACAO =  :negociacao  ";

            return txtSql;
        }


        /// <summary>
        /// Returns the PROPOSTA for a vehicle, keyed on EMPRESA_VEICULO rather than the proposal's
        /// own EMPRESA, skipping proposals whose SITUACAO is in the excluded set; the result is
        /// nullable.
        /// </summary>
        public Int32? BuscaPropostaVeiculo(int empresa, string veiculo)
        {
            string txtSql =
                @"SELECT PROPOSTA FROM VEI_PROPOSTA
                            WHERE EMPRESA_VEICULO = :empresa
                              AND VEICULO = :veiculo
                              AND SITUACAO NOT IN ('7','8','9','I')";
            // If more than one proposal matches, the query has no ORDER BY, so which one is
            // returned is up to the database.
            return DbContext.ObterScalar<Int32?>(txtSql, new { empresa, veiculo });
        }


        /// <summary>
        /// Same rows, joins and parameters as GetSQLFormaPgtoproposta; only the CL_TIPO_PAGTO
        /// translation differs.
        /// </summary>
        string GetSQLFormaPgtopropostaHYUN()
        {
            // This table lists more letters than the other method (B, D, F, H, I, P, Q), and maps
            // 'A' and 'C' to different codes; anything unlisted still becomes '12'.
            string txtSql = @"select                         
                         case FCP.TIPO_PAGTO         
                          WHEN 'A' THEN '12' 
                          WHEN 'B' THEN '12' 
                          WHEN 'C' THEN '6' 
                          WHEN 'D' THEN '1' 
                          WHEN 'F' THEN '12' 
                          WHEN 'H' THEN '6' 
                          WHEN 'I' THEN '12' 
                          WHEN 'N' THEN '8' 
                          WHEN 'O' THEN '12'	
                          WHEN 'P' THEN '12' 
                          WHEN 'R' THEN '5' 
                          WHEN 'T' THEN '5' 
                          WHEN 'V' THEN '11' 
                          WHEN 'Q' THEN '12' 
                          ELSE '12' END AS CL_TIPO_PAGTO, 
                        VPGTO.VAL_PAGAMENTO AS CL_VAL_PAGAMENTO,
                        case when FCP.TIPO_PAGTO = 'N' then  FCF.NOME ELSE NULL END AS CL_FINANCEIRA,
                        case when FCP.TIPO_PAGTO = 'N' then  FPJF.CGC ELSE NULL END AS CL_FINANCEIRA_CNPJ, 
                        case when FCP.TIPO_PAGTO = 'N' then  VN.QTD_PARCELAS ELSE NULL END AS CL_QTD_PARCELAS ,  
                        case when FCP.TIPO_PAGTO = 'N' then  VN.VAL_PARCELAS ELSE NULL END AS CL_VAL_PARCELAS,                        
                        case when FCP.TIPO_PAGTO = 'N' then  
                        (SELECT sum(VPGTO2.VAL_PAGAMENTO) 
                                     FROM VEI_PAGAMENTO VPGTO2 
                                     INNER JOIN FAT_CONDICAO_PAGAMENTO FCP2 ON (   VPGTO2.EMPRESA = FCP2.EMPRESA   
																	                      	   and VPGTO2.CONDICAO = FCP2.CONDICAO 
																	    	                  	   and FCP2.TIPO_PAGTO not in ('N') )
                                     WHERE VPGTO2.EMPRESA    = VPGTO.EMPRESA  
			                      	   and VPGTO2.REVENDA    = VPGTO.REVENDA 
            			          	   and VPGTO2.PROPOSTA   = VPGTO.PROPOSTA 
                      			   and VPGTO2.NEGOCIACAO = VPGTO.NEGOCIACAO )
                      ELSE NULL END AS CL_VAL_ENTRADA,
                      case when FCP.TIPO_PAGTO = 'V' then VA.MODELO ELSE NULL END AS CL_VEI_USADO, 
                      case when FCP.TIPO_PAGTO = 'V' then VA.VAL_AVALIACAO ELSE NULL END AS CL_VEI_USADO_VAL, 
                      case when FCP.TIPO_PAGTO = 'V' then VA.PLACA ELSE NULL END AS CL_VEI_USADO_PLACA,
                      case when FCP.TIPO_PAGTO = 'V' then VA.ANO_MODELO ELSE NULL END AS CL_VEI_USADO_ANO 
                    FROM  VEI_PROPOSTA VP                                                                         
                      	INNER JOIN VEI_NEGOCIACAO VN ON 
                      	      (
                      	        VN.EMPRESA    = VP.EMPRESA    and
                     	        VN.REVENDA    = VP.REVENDA    and
                      	        VN.PROPOSTA   = VP.PROPOSTA                         	        
                      	      )
                      	INNER JOIN VEI_PAGAMENTO VPGTO  ON (            VPGTO.EMPRESA        =  VN.EMPRESA 
                      	      						    and VPGTO.REVENDA    =  VN.REVENDA 
						                            	and VPGTO.PROPOSTA   =  VN.PROPOSTA 
						                            	and VPGTO.NEGOCIACAO =  VN.NEGOCIACAO)
                        INNER JOIN FAT_CONDICAO_PAGAMENTO FCP  ON ( VPGTO.EMPRESA = FCP.EMPRESA and VPGTO.CONDICAO = FCP.CONDICAO ) 
                        LEFT JOIN  VEI_AVALIACAO_PROPOSTA VAP  ON (VAP.EMPRESA = VP.EMPRESA AND VAP.REVENDA = VP.REVENDA  AND VAP.PROPOSTA = VP.PROPOSTA AND VPGTO.AVALIACAO = VAP.AVALIACAO AND VAP.EMPRESA = VPGTO.EMPRESA )
                        LEFT JOIN VEI_AVALIACAO VA ON ( VA.EMPRESA = VAP.EMPRESA  AND VAP.AVALIACAO = VA.AVALIACAO)
                        LEFT JOIN FAT_CLIENTE FCF  ON ( FCF.CLIENTE = VN.FINANCEIRA )                                               
                        LEFT OUTER JOIN  FAT_PESSOA_JURIDICA FPJF on (FCF.CLIENTE = FPJF.CLIENTE)
                        where  VP.EMPRESA    =  :Empresa
                      	   and VP.REVENDA    =  :Revenda
                      	   and VP.PROPOSTA   =  :Proposta
                      	   and VN.NEGOCIACAO =  :negociacao  ";

            return txtSql;
        }

        /// <summary>
        /// Takes a chassis, resolves it to the internal vehicle code, then reads the FINANCEIRA of
        /// a negotiation flagged ALIENACAO = 'S' whose proposal is for that vehicle.
        /// </summary>
        public int ObterfinanceiraProposta(int empresa, int revenda, string chassi)
        {
            VeiVeiculoModulo veiVeiculoModulo = new VeiVeiculoModulo();
            // The chassis is never used in the SQL; only the vehicle code found here is bound as
            // :veiculo.
            string veiculo = veiVeiculoModulo.ObterCodigoVeiculoViaChassi(empresa, chassi);
            // The WHERE filter on vp.VEICULO means only negotiations with a matching proposal row
            // come back, even though the join is written as an outer join.
            string txtSql = @"SELECT 
	                        vn.FINANCEIRA
                        FROM 
	                        VEI_NEGOCIACAO vn 
                        LEFT OUTER JOIN
	                        VEI_PROPOSTA vp 
                        ON 
	                        (vp.PROPOSTA = vn.PROPOSTA 
                        AND 
	                        vp.VEICULO = :veiculo )
                        WHERE 
	                        vn.ALIENACAO = 'S'
                        AND
	                        vn.EMPRESA = :empresa
                        AND
	                        vn.REVENDA = :revenda 
                        AND
	                        vp.VEICULO = :veiculo
                        ";
            return DbContext.ObterScalar<int>(txtSql, new { empresa, revenda, veiculo });
        }

        /// <summary>
        /// Finds the latest proposal for a vehicle among those with SITUACAO '2' or '5'; nullable
        /// when none exists.
        /// </summary>
        public int? RetornaUltimaProposta(int empresa, string veiculo)
        {
            // Descending order puts the highest PROPOSTA number first, which is the row the scalar
            // read picks up.
            const string sqlRetornaUltimaProposta =
                @"select PROPOSTA from VEI_PROPOSTA
                    where EMPRESA = :empresa
                      and VEICULO = :veiculo
                      and SITUACAO in ('2', '5')
                    order by PROPOSTA desc";

            return DbContext.ExecuteScalar<int?>(sqlRetornaUltimaProposta, new { empresa, veiculo });
        }

        /// <summary>
        /// Returns proposals with their contact, seller and model, together with open contacts that
        /// have no proposal yet, for one company and optionally one dealership; parameters are
        /// bound from the filter's properties.
        /// </summary>
        public List<VeiPropostaClienteVeiculoModel> ObterPropostaClienteVeiculo(VeiFiltroConsultaVeiculoNovaPropostaModel filtro, IDbTransaction transaction = null)
        {
            // DesModelo comes from the proposal's model entry when no stock vehicle is set (empty
            // or null VEICULO), otherwise from the stock vehicle located by EMPRESA_VEICULO and
            // VEICULO.
            string txtSql = @" SELECT c.contato Contato, 
                                 p.proposta Proposta,
                                 p.veiculo Veiculo, 
                                 c.cliente Cliente,
                                 v.nome NomeVendedor ,
                                 p.dta_emissao DtaEmissao,
                                 p.dta_aprovacao_gerente AG,
                                 p.dta_aprovacao_financeiro AF,
                                 p.situacao Situacao,
                                 p.pedido Pedido,
                                 case when (p.veiculo = '' or p.veiculo is null)
                                  then (select m1.des_modelo from vei_proposta_veiculo v1
                                        inner join vei_modelo m1 on (v1.empresa = m1.empresa and v1.modelo = m1.modelo)
                                        where v1.empresa  = p.empresa
                                        and v1.revenda  = p.revenda
                                        and v1.proposta = p.proposta)
                                   else (select m2.des_modelo from vei_veiculo v2
                                         inner join vei_modelo m2 on (v2.empresa = m2.empresa and v2.modelo = m2.modelo)
                                         where v2.empresa  = p.empresa_veiculo
                                         and v2.veiculo  = p.veiculo) end DesModelo,
                                 P.REVENDA Revenda 
                          FROM  vei_proposta p
                                 inner join cac_contato c on
                                   (p.empresa  = c.empresa and
                                    p.revenda  = c.revenda and
                                    p.contato  = c.contato)
                                 inner join fat_cliente cl on
                                   (c.cliente  = cl.cliente)
                                 inner join fat_vendedor v on 
                                   (p.empresa  = v.empresa and
                                    p.revenda  = v.revenda and
                                    p.vendedor = v.vendedor)
                          WHERE p.empresa  =  :Empresa ";
            // When TodasRevendas is true no :Revenda clause is added, so every dealership of the
            // company is included; the same choice is repeated for the second half below.
            txtSql += filtro.TodasRevendas ? "" : "AND   p.revenda  =  :Revenda ";
            // The text just before ends in a space and the next part starts with one, so the
            // keywords never run together. UNION also drops rows that are duplicated in both
            // halves.
            txtSql += @"union";
            // Second half: contacts with origin 'V' and situation 'A' that have no proposal,
            // detected by the left join plus p.proposta is null. The seller name comes from the
            // user the contact was routed to, Situacao is fixed to '0', and the date is the
            // contact date.
            txtSql += @" SELECT c.contato Contato,
                            p.proposta Proposta, 
                            p.veiculo Veiculo,
                            c.cliente Cliente, 
                            v.nome NomeVendedor,
                            c.dta_contato DtaEmissao, 
                            p.dta_aprovacao_gerente AG, 
                            p.dta_aprovacao_financeiro AF,
                            '0' Situacao, 
                            p.pedido Pedido,
                            m1.des_modelo DesModelo,
                            C.REVENDA Revenda
                    FROM  cac_contato c 
                          inner join fat_cliente cl on (c.cliente  = cl.cliente) 
                          inner join ger_usuario v on (v.usuario  = c.usuario_encaminhado) 
                          left outer join vei_proposta p on 
                             (p.empresa  = c.empresa and 
                              p.revenda  = c.revenda and 
                              p.contato  = c.contato) 
                          left outer join cac_interesse i on (i.empresa = c.empresa and 
                              i.revenda = c.revenda and 
                                   i.contato = c.contato) 
                          left outer join vei_modelo m1 on (m1.empresa = i.empresa and m1.modelo = i.modelo) 
                    WHERE c.empresa  = :Empresa ";
            // A contact with several interest rows in cac_interesse gives one row per model, since
            // the interest join is not reduced.
            txtSql += filtro.TodasRevendas ? "" : "AND   c.revenda  =  :Revenda ";
            // ORDER BY 1 sorts the union by its first column, Contato.
            txtSql += @"AND   c.origem = 'V' 
                    AND   c.situacao = 'A' 
                    AND   p.proposta is null 
                    ORDER BY 1 ";

            return DbContext.ObterLista<VeiPropostaClienteVeiculoModel>(txtSql, filtro, transaction);
        }

        /// <summary>
        /// True when at least one proposal of the company points to the given order (PEDIDO); can
        /// run inside the caller's transaction.
        /// </summary>
        public bool ExistePropostaVinculada(int empresa, int pedido, IDbTransaction transaction = null)
        {
            
            var txtSql = @"SELECT Count (0) FROM VEI_PROPOSTA WHERE EMPRESA = :empresa AND PEDIDO = :pedido";
            var result = DbContext.ExecuteScalar<int>(txtSql, new { empresa = empresa, pedido = pedido }, transaction);
            return result > 0;
        }   

        public VeiPropostaFichaModel ObterRegistroVeiPropostaFicha(int empresa, int pedido, IDbTransaction transaction = null)
        {
            // Walks order, then proposal, then the file whose principal contact is the proposal's
            // contact in the same company and dealership, returning that contact and FICHA.
            string sqlConsultaContatoPrincipal = @"SELECT 
                        VEP.CONTATO Contato,
                        CF.FICHA Ficha
                        FROM VEI_PEDIDO VPE 
                        INNER join VEI_PROPOSTA VEP ON (VEP.EMPRESA = VPE.EMPRESA AND VEP.PEDIDO  = VPE.PEDIDO) 
                        INNER join CAC_FICHA cf ON (CF.CONTATO_PRINCIPAL = VEP.CONTATO AND CF.EMPRESA = VEP.EMPRESA AND CF.REVENDA = VEP.REVENDA) 
                        WHERE VPE.EMPRESA = :empresa
                        AND VPE.PEDIDO = :pedido ";

            // Missing links at any step drop the row, since every join is inner.
            var retorno = DbContext.Obter<VeiPropostaFichaModel>(sqlConsultaContatoPrincipal, new {empresa, pedido}, transaction);
            return retorno;

        }

        /// <summary>
        /// Builds the proposals-by-finance-company report: proposals of the chosen dealerships with
        /// their negotiation, finance company, invoice, department, cashier and customer, plus
        /// optional sums of return types. Throws when nothing matches.
        /// </summary>
        public List<ConsultaPropostaPorFinanceiraResult> ConsultaPropostaPorFinanceira(ParametrosConsultaPropostaPorFinanceira parametros)
        {
            string campoQuebra = "";
            string strQuery = "";
            // FROM mixes explicit joins with comma-separated tables; VEI_NEGOCIACAO and
            // FAT_MOVIMENTO_CAPA are tied to the proposal only by the conditions in strCondQuery,
            // so the two strings must stay together.
            string strQuery2= @"  FROM VEI_PROPOSTA VP 
                  INNER JOIN VEI_VEICULO VV 
                     ON VV.VEICULO = VP.VEICULO 
                    AND VV.EMPRESA = VP.EMPRESA 
                  INNER JOIN FAT_VENDEDOR FV 
                     ON FV.VENDEDOR = VP.VENDEDOR 
                    AND FV.EMPRESA = VP.EMPRESA 
                    AND FV.REVENDA = VP.REVENDA, 
                        VEI_NEGOCIACAO VN 
                  INNER JOIN FAT_CLIENTE FIN 
                     ON FIN.CLIENTE = VN.FINANCEIRA, 
                        FAT_MOVIMENTO_CAPA FMC 
                  INNER JOIN GER_DEPARTAMENTO GD 
                     ON GD.DEPARTAMENTO = FMC.DEPARTAMENTO 
                    AND GD.EMPRESA = FMC.EMPRESA 
                    AND GD.REVENDA = FMC.REVENDA 
                  INNER JOIN FIN_CAIXA FC 
                     ON FC.CAIXA = FMC.CAIXA 
                    AND FC.EMPRESA = FMC.EMPRESA 
                    AND FC.REVENDA = FMC.REVENDA 
                  INNER JOIN FAT_CLIENTE CLI 
                     ON CLI.CLIENTE = FMC.CLIENTE";
            // Revendas becomes an IN list through CNPUtils.RetornaFiltroStringParaIn; cancelled
            // invoice headers (STATUS 'C') are left out, and the invoice is matched to the
            // proposal by contact.
            string strCondQuery = @" WHERE VP.EMPRESA = :Empresa
                 AND VP.REVENDA IN (" + CNPUtils.RetornaFiltroStringParaIn(parametros.Revendas, ',') + @")
                 AND VP.EMPRESA = VN.EMPRESA 
                 AND VP.REVENDA = VN.REVENDA 
                 AND VP.PROPOSTA = VN.PROPOSTA 
                 AND FMC.STATUS <> 'C' 
                 AND VP.EMPRESA = FMC.EMPRESA 
                 AND VP.REVENDA = FMC.REVENDA 
                 AND VP.CONTATO = FMC.CONTATO";

            // Further conditions built from parametros are appended to the WHERE text before the
            // field list is put together.
            strCondQuery += ValidaParametrosConsultaPropostaPorFinanceira(parametros);

            // Picks which column is exposed as QUEBRA, the grouping key the result is sorted by
            // first.
            switch (parametros.QuebraOpcoes)
            {
                case QuebraOpcoes.Departamento:
                    campoQuebra = " (GD.DEPARTAMENTO) QUEBRA, ";
                    break;
                case QuebraOpcoes.Caixa:
                    campoQuebra = " (FC.CAIXA) QUEBRA, ";
                    break;
                case QuebraOpcoes.Financeira:
                    campoQuebra = " (FIN.CLIENTE) QUEBRA, ";
                    break;
                case QuebraOpcoes.Vendedor:
                    campoQuebra = " (FV.VENDEDOR) QUEBRA, ";
                    break;
                case QuebraOpcoes.SemQuebra:
                    // With no grouping, every row gets the same constant, so sorting falls to any
                    // extra order field.
                    campoQuebra = " CAST('SEM QUEBRA' AS VARCHAR(10)) QUEBRA, ";
                    break;
            }
          
            // The empty VARCHAR columns are placeholders filled later by the consumer of the
            // result. The list ends with a comma because the four amount columns follow.
            string strQueryFields = @"    SELECT
                            FMC.NUMERO_NOTA_FISCAL as NumeroNotaFiscal,
                            VP.PROPOSTA as Proposta,
                            VV.NUMERO_NOTA_NFSAIDA as NotaSaida,
                            VV.VEICULO as Veiculo,
                            FMC.DTA_ENTRADA_SAIDA as DtaEntradaSaida,
                            FMC.DTA_DOCUMENTO as DtaDocumento,
                            VP.EMPRESA as Empresa,
                            VP.REVENDA as Revenda,
                            FMC.TOT_NOTA_FISCAL as TotNotaFiscal,
                            (GD.NOME) as NomeDepartamento,
                            FC.DES_CAIXA as DesCaixa,
                            (CLI.NOME) as NomeCliente,
                            (CLI.CLIENTE) as Cliente,
                            (FV.NOME) as NomeVendedor,
                            FIN.NOME as NomeFinanceira,
                            VN.VAL_FINANCIADO as ValFinanciado,
                            VN.FINANCEIRA as Financeira,
                            " + campoQuebra + @"
                            cast('' as VARCHAR(22)) TotalNota, 
                            cast('' as VARCHAR(16)) RetornoF, 
                            cast('' as VARCHAR(16)) PlusF, 
                            cast('' as VARCHAR(16)) SeguroF, 
                            cast('' as VARCHAR(16)) TacF, 
                            cast('' as VARCHAR(22)) ValOperacao, ";

            // Each amount column is either a correlated sum over the chosen return types or a
            // zero; the four blocks must keep this order because only Seguro, the last, has no
            // trailing comma before FROM.
            if (!string.IsNullOrEmpty(parametros.Retorno))
            {
                strQueryFields += MontaSqlLucroBrutoProposta("R", "N", parametros.Retorno);
            }
            else
            {
                strQueryFields += " CAST(0 AS NUMERIC(13,2)) Retorno, ";
            }

            if (!string.IsNullOrEmpty(parametros.Plus))
            {
                strQueryFields += MontaSqlLucroBrutoProposta("P", "N", parametros.Plus);
            }
            else
            {
                strQueryFields += " CAST(0 AS NUMERIC(13,2)) Plus, ";
            }


            if (!string.IsNullOrEmpty(parametros.Tac))
            {
                strQueryFields += MontaSqlLucroBrutoProposta("T", "N", parametros.Tac);
            }
            else
            {
                strQueryFields += " CAST(0 AS NUMERIC(13,2)) Tac, ";
            }

            if (!string.IsNullOrEmpty(parametros.Seguro))
            {
                strQueryFields += MontaSqlLucroBrutoProposta("S", "N", parametros.Seguro);
            }
            else
            {
                // No comma here, since this is the last selected column.
                strQueryFields += " CAST(0 AS NUMERIC(13,2)) Seguro ";
            }

            string strQueryOrderBy = " ORDER BY QUEBRA ";

            List<ConsultaPropostaPorFinanceiraResult> listaRetorno;
            // The extra sort column is only appended when RetornaCampoOrdem gives back a non-empty
            // name, so QUEBRA always stays the first sort key.
            if (!string.IsNullOrEmpty(parametros.StringOrdenacao))
            {
                string campoOrdenacao = RetornaCampoOrdem(parametros.StringOrdenacao);

                if (!string.IsNullOrEmpty(campoOrdenacao))
                {
                    strQueryOrderBy += ",";
                    strQueryOrderBy += campoOrdenacao;
                }
            }

            
            //Query Principal
            strQuery = strQueryFields + strQuery2 +strCondQuery;
            strQuery += strQueryOrderBy;

            // The parametros object supplies :Empresa and any other named parameters used by the
            // built SQL.
            listaRetorno = DbContext.ObterLista<ConsultaPropostaPorFinanceiraResult>(strQuery, parametros);

            // An empty result becomes a BeltaroException with code 412 rather than an empty list.
            if (!listaRetorno.Any())
            {
                throw new BeltaroException(
                    "Nenhum registro foi encontrado com os parâmetros informados.", null,
                    412);
            }

            return listaRetorno;
        }

        /// <summary>
        /// Returns a select-list fragment summing VEI_RETORNO.VAL_RETORNO for the proposal's final
        /// negotiation, limited to the given return types; pTipo only chooses the column alias (R
        /// Retorno, T Tac, P Plus, S Seguro).
        /// </summary>
        public string MontaSqlLucroBrutoProposta(string pTipo, string agrupar, string parametrosSelecionados)
        {
            // With agrupar "N" the fragment is a plain correlated subquery; any other value wraps
            // it in SUM() for queries that group rows.
            if(agrupar == "N"){ 
                if (pTipo == "R")
                {
                    return "(SELECT SUM(RET.VAL_RETORNO) FROM VEI_RETORNO RET WHERE VP.EMPRESA = RET.EMPRESA AND VP.REVENDA = RET.REVENDA AND VP.PROPOSTA = RET.PROPOSTA AND RET.TIPO_RETORNO in (" + CNPUtils.RetornaFiltroStringParaIn(parametrosSelecionados, ',') + ") AND VP.NEGOCIACAO_FINAL = RET.NEGOCIACAO) Retorno, ";
                }
                else if (pTipo == "T")
                {
                    return "(SELECT SUM(RET.VAL_RETORNO) FROM VEI_RETORNO RET WHERE VP.EMPRESA = RET.EMPRESA AND VP.REVENDA = RET.REVENDA AND VP.PROPOSTA = RET.PROPOSTA AND RET.TIPO_RETORNO in (" + CNPUtils.RetornaFiltroStringParaIn(parametrosSelecionados, ',') + ") AND VP.NEGOCIACAO_FINAL = RET.NEGOCIACAO) Tac, ";
                }
                else if (pTipo == "P")
                {
                    return "(SELECT SUM(RET.VAL_RETORNO) FROM VEI_RETORNO RET WHERE VP.EMPRESA = RET.EMPRESA AND VP.REVENDA = RET.REVENDA AND VP.PROPOSTA = RET.PROPOSTA AND RET.TIPO_RETORNO in (" + CNPUtils.RetornaFiltroStringParaIn(parametrosSelecionados, ',') + ") AND VP.NEGOCIACAO_FINAL = RET.NEGOCIACAO) Plus, ";
                }
                else if (pTipo == "S")
                {
                    // The Seguro fragment has no trailing comma so it can end the select list.
                    return "(SELECT SUM(RET.VAL_RETORNO) FROM VEI_RETORNO RET WHERE VP.EMPRESA = RET.EMPRESA AND VP.REVENDA = RET.REVENDA AND VP.PROPOSTA = RET.PROPOSTA AND RET.TIPO_RETORNO in (" + CNPUtils.RetornaFiltroStringParaIn(parametrosSelecionados, ',') + ") AND VP.NEGOCIACAO_FINAL = RET.NEGOCIACAO) Seguro ";
                }
            } else {
                // Same four aliases as above, each wrapped in an outer SUM.
                if (pTipo == "R")
                {
                    return "SUM((SELECT SUM(RET.VAL_RETORNO) FROM VEI_RETORNO RET WHERE VP.EMPRESA = RET.EMPRESA AND VP.REVENDA = RET.REVENDA AND VP.PROPOSTA = RET.PROPOSTA AND RET.TIPO_RETORNO in (" + CNPUtils.RetornaFiltroStringParaIn(parametrosSelecionados, ',') + ") AND VP.NEGOCIACAO_FINAL = RET.NEGOCIACAO)) Retorno, ";
                }
                else if (pTipo == "T")
                {
                    return "SUM((SELECT SUM(RET.VAL_RETORNO) FROM VEI_RETORNO RET WHERE VP.EMPRESA = RET.EMPRESA AND VP.REVENDA = RET.REVENDA AND VP.PROPOSTA = RET.PROPOSTA AND RET.TIPO_RETORNO in (" + CNPUtils.RetornaFiltroStringParaIn(parametrosSelecionados, ',') + ") AND VP.NEGOCIACAO_FINAL = RET.NEGOCIACAO)) Tac, ";
                }
                else if (pTipo == "P")
                {
                    return "SUM((SELECT SUM(RET.VAL_RETORNO) FROM VEI_RETORNO RET WHERE VP.EMPRESA = RET.EMPRESA AND VP.REVENDA = RET.REVENDA AND VP.PROPOSTA = RET.PROPOSTA AND RET.TIPO_RETORNO in (" + CNPUtils.RetornaFiltroStringParaIn(parametrosSelecionados, ',') + ") AND VP.NEGOCIACAO_FINAL = RET.NEGOCIACAO)) Plus, ";
                }
                else if (pTipo == "S")
                {
                    return "SUM((SELECT SUM(RET.VAL_RETORNO) FROM VEI_RETORNO RET WHERE VP.EMPRESA = RET.EMPRESA AND VP.REVENDA = RET.REVENDA AND VP.PROPOSTA = RET.PROPOSTA AND RET.TIPO_RETORNO in (" + CNPUtils.RetornaFiltroStringParaIn(parametrosSelecionados, ',') + ") AND VP.NEGOCIACAO_FINAL = RET.NEGOCIACAO)) Seguro ";
                }
            }
            // An unknown pTipo yields an empty string, adding nothing to the select list.
            return "";
        }

        /// <summary>
        /// Returns the same WHERE text that ConsultaPropostaPorFinanceira builds inline: company,
        /// IN list of dealerships, negotiation and invoice matched to the proposal, and cancelled
        /// invoices left out.
        /// </summary>
        private static string getCondicaoPropostaFinanceira(string Revendas)
        {
            return " WHERE VP.EMPRESA = :Empresa\n" +
                   "                 AND VP.REVENDA IN (" + CNPUtils.RetornaFiltroStringParaIn(Revendas, ',') + ")\n" +
                   "                 AND VP.EMPRESA = VN.EMPRESA \n" +
                   "                 AND VP.REVENDA = VN.REVENDA \n" +
                   "                 AND VP.PROPOSTA = VN.PROPOSTA \n" +
                   "                 AND FMC.STATUS <> 'C' \n" +
                   "                 AND VP.EMPRESA = FMC.EMPRESA \n" +
                   "                 AND VP.REVENDA = FMC.REVENDA \n" +
                   "                 AND VP.CONTATO = FMC.CONTATO ";
        }
    }
}
