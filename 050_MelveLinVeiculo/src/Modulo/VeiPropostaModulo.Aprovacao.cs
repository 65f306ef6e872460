/*
 * Builds and runs the vehicle-proposal queries for the managerial approval grid, and reads and
 * writes the RENNOTIA integration columns of VEI_PROPOSTA. RetornaDadosAprovacaoProposta assembles
 * one SELECT by appending AND fragments to a fixed base query: a permission-gated date floor from
 * DataLimiteVerProposta, a dealership filter built by AjustaRevendas, and the optional filters
 * from RetornaFiltrosResultado. It then binds all possible filter values through one anonymous
 * parameter object. The RENNOTIA methods locate a proposal by empresa, revenda and proposta, and
 * each accepts an optional transaction so callers can group them. Every write method returns a
 * Portuguese message instead of throwing when no row matches. The remaining methods find same-day
 * open proposals, count proposals per contact, fetch a proposal's client, and rewrite a whole
 * proposal row.
 */
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Chrysler;
using MelveLin.Fabrica.Ford;
using MelveLin.Geral;
using MelveLin.Geral.Models;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Transactions;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Returns the approval grid rows for the model's filters. The SQL binds model.Empresa and
        /// model.Revenda, while the empresa and revenda arguments only select the date-limit
        /// parameter, and usuario only drives the permission check. The model is modified, because
        /// DtaEmissaoFin may be filled in.
        /// </summary>
        public List<ApGerResultadoModel> RetornaDadosAprovacaoProposta(AprovacaoGerencialFiltroModel model, int empresa, int revenda, int usuario)
        {
            // Defaults to the current time, and is bound into the SQL only when the permission
            // check below fails and replaces it with the configured limit.
            DateTime dataLimiteVisualizarProposta = DateTime.Now;

            if (model.DtaEmissaoFin == null)
            {
                // With only a start date given, the emission range still reaches one day past now,
                // so proposals issued today are included. The range is applied only when
                // DtaEmissaoIni is set.
                model.DtaEmissaoFin = dataLimiteVisualizarProposta.AddDays(1);
            }

            // The contact and client joins are inner joins, so a proposal without a CAC_CONTATO
            // row or an existing client is never listed. Every other join is outer, which leaves
            // vehicle, seller and tracking columns null when they are absent. Sequencia is a
            // constant 0, and SituacaoProposta is null for any code the CASE does not list. Every
            // fragment appended later starts with AND and depends on these aliases.
            string sql = @"Select 	                            
	                                 0 as Sequencia,
	                                 p.Revenda,
	                                 E.Usuario,	    
                                     P.Proposta,
	                                 V.Novo_Usado NovoUsado,
	                                 P.Veiculo,
	                                 S.Pacote,
	                                 S.Chassi,
	                                 S.Placa,
	                                 S.Modelo,
	                                 S.Ano_Fabricacao AnoFabricacao,
	                                 S.Ano_Modelo AnoModelo,
	                                 S.Cor,
	                                 S.Tipo_Veiculo TipoVeiculo,
	                                 S.Combustivel,
									S.Edicao,
									S.Categoria,
	                                 p.Situacao,
	                                 CASE   
                                     WHEN P.SITUACAO =  '0' THEN 'Aberta'  
      		                                WHEN P.SITUACAO =  '1' THEN 'Pendente' 
      		                                WHEN P.SITUACAO =  '2' THEN 'Aprovada(Ger)' 
      		                                WHEN P.SITUACAO =  '5' THEN 'Aprovada(Fin)' 
      		                                WHEN P.SITUACAO =  '7' THEN 'NF Emitida' 
      		                                WHEN P.SITUACAO =  '8' THEN 'Cancelada' 
      		                                WHEN P.SITUACAO =  '9' THEN 'Encerrada'
			                                WHEN P.SITUACAO =  'I' THEN 'Interno'
	                                 END  as SituacaoProposta,
                                     V.Revenda_Origem as RevendaOrigem,
                                     ft.MUNICIPIO_ENTREGA as MunicipioEntrega,
		                             ft.Cliente,
	                                 ft.Nome as NomeCliente,
		                             ft.Ramal, 
		                             ft.DDD_TELEFONE DddTelefone, 		
		                             ft.Telefone,
		                             ft.DDD_CELULAR DddCelular,
		                             ft.Celular ,
                                     E.NOME as Vendedor,
		                             E.Departamento,
                                     P.DTA_EMISSAO as DtaEmissao,
                                     p.OBSERVACAO as Observacao,
                                     p.OBSERVACAO_INTERNA as ObservacaoInterna,
                                     VPV.CATALOGO as Catalogo,
                                     P.TIPO_VENDA as TipoVenda,
                                     P.FIRM_ORDER as FirmOrder  
                            from vei_proposta P 
                            LEFT OUTER JOIN vei_veiculo V ON (P.EMPRESA = V.EMPRESA 
                                                          AND P.VEICULO = V.VEICULO)
                            LEFT OUTER JOIN fat_frente_caixa F ON (P.EMPRESA = F.EMPRESA 
                                                               AND P.REVENDA = F.REVENDA 
                                                               AND P.CONTATO = F.CONTATO)
                            LEFT OUTER JOIN FAT_VENDEDOR E ON (P.EMPRESA = E.EMPRESA 
                                                           AND P.REVENDA = E.REVENDA 
                                                           AND P.VENDEDOR = E.VENDEDOR)
                            LEFT OUTER JOIN OFI_FICHA_SEGUIMENTO S ON (V.CHASSI = S.CHASSI)
                            INNER JOIN cac_contato cc ON (p.empresa = cc.empresa 
                                                      AND p.revenda = cc.revenda 
                                                      AND p.contato = cc.contato)
                            INNER JOIN fat_cliente ft ON (cc.cliente = ft.cliente) 
                            LEFT OUTER JOIN VEI_MODELO MD on (V.EMPRESA = MD.EMPRESA 
                                                          and V.MODELO = MD.MODELO)
                            LEFT OUTER JOIN VEI_PROPOSTA_VEICULO VPV ON (VPV.EMPRESA  = P.EMPRESA
							                                         and VPV.REVENDA  = P.REVENDA
							                                         and VPV.PROPOSTA = P.PROPOSTA)
                            LEFT OUTER JOIN VEI_COMBUSTIVEL VC ON (S.Combustivel = VC.COMBUSTIVEL)
                            LEFT OUTER JOIN VEI_CATEGORIA_VEICULO VCV on (VCV.EMPRESA = p.EMPRESA
																		  and VCV.CATEGORIA_VEICULO = S.Categoria) 
                            LEFT JOIN VEI_COR C ON (C.EMPRESA = S.EMPRESA AND C.COR = S.COR)
                                    where P.EMPRESA = :Empresa";

            // Users without function permission 185 see only proposals issued strictly after the
            // date from DataLimiteVerProposta. Users with the permission get no date floor.
            if (!new FuncoesGerais().PermissaoFuncao(usuario, 185, null))
            {
                dataLimiteVisualizarProposta = DataLimiteVerProposta(empresa, revenda);
                sql += " AND  P.DTA_EMISSAO > :DtaLimiteProposta ";
            }


            // Reduces the model's list to plain integer codes, so "3.Matriz, 5.Filial" becomes
            // "3,5". An empty result makes the filters below fall back to the single :Revenda.
            var revendasAjustadas = AjustaRevendas(model.Revendas);
            // With 'O', rows are filtered by seller instead of by the proposal's dealership. A row
            // is kept when the seller's user has a default GER_USUARIO_REVENDA entry (PADRAO =
            // 'S') in one of the selected dealerships, or in :Revenda when none were selected. Any
            // other value filters on P.REVENDA directly.
            if (model.ConsiderarRevenda == 'O')
            {
                // The dealership codes are concatenated into the SQL text rather than bound as a
                // parameter. Only the integers produced by AjustaRevendas reach this point.
                sql += !string.IsNullOrEmpty(revendasAjustadas) ? @" and E.USUARIO = (select USUARIO 
                                                from GER_USUARIO_REVENDA GUR 
                                                where GUR.PADRAO = 'S' 
                                                  and GUR.EMPRESA  = :Empresa 
                                                  and GUR.REVENDA  in (" + revendasAjustadas + ") " +
                                                  @" and GUR.USUARIO = E.USUARIO)" : @" and E.USUARIO = (select USUARIO 
                                                from GER_USUARIO_REVENDA GUR 
                                                where GUR.PADRAO = 'S' 
                                                  and GUR.EMPRESA  = :Empresa
                                                  and GUR.REVENDA  = :Revenda
                                                  and GUR.USUARIO = E.USUARIO)";
            }
            else
            {
                sql += !string.IsNullOrEmpty(revendasAjustadas) ? " and P.REVENDA in (" + revendasAjustadas + ")" : "  and P.REVENDA =  :Revenda";
            }

            // 'S' keeps proposals whose vehicle originated in the same dealership or has no origin
            // recorded. That includes proposals with no vehicle row at all.
            if (model.SomentePropostasDaRevenda == 'S')
            {
                sql += " AND (V.REVENDA_ORIGEM = P.REVENDA OR V.REVENDA_ORIGEM IS NULL)";
            }

            // LIKE uses the value exactly as given. No wildcards are added here, so without them
            // the caller gets an exact match.
            if (model.Placa != "" && model.Placa != null)
            {
                sql += " AND S.PLACA like :Placa ";
            }

            // Appends the shared optional filters after the dealership clauses, so every fragment
            // extends the same WHERE.
            sql += RetornaFiltrosResultado(model);

            // Results come back in proposal-number order regardless of the filters chosen.
            sql += " order by P.proposta";

            // One object carries every possible placeholder, including ones the built SQL does not
            // use. Revendas is passed as well, although the dealership list is already inlined as
            // text.
            var parametros = new
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Revendas = model.Revendas,
                Cliente = model.Cliente,
                Nome = model.Nome,
                Veiculo = model.Veiculo,
                Chassi = model.Chassi,
                SituacaoProposta = model.SituacaoProposta,
                TipoVenda = model.TipoVenda,
                Placa = model.Placa,
                Proposta = model.Proposta,
                DtaLimiteProposta = dataLimiteVisualizarProposta,
                DtaEmissaoIni = model.DtaEmissaoIni,
                DtaEmissaoFin = model.DtaEmissaoFin
            };

            return DbContext.ObterLista<ApGerResultadoModel>(sql, parametros);
        }

        /// <summary>
        /// Reduces entries such as "code.name" to their integer code and joins the codes with
        /// commas. An entry whose text before the first dot is not an integer is skipped, so null,
        /// empty or all-invalid input returns an empty string. int.TryParse accepts surrounding
        /// spaces, so " 5.Filial" yields 5.
        /// </summary>
        private string AjustaRevendas(string request)
        {
            if (string.IsNullOrEmpty(request))
            {
                return "";
            }

            StringBuilder revendas = new StringBuilder();

            // TrimEnd removes trailing whitespace before the split, so "3,5 " gives 3 and 5. A
            // trailing comma only produces an empty entry, which fails parsing and is skipped.
            foreach (string str in request.TrimEnd().Split(','))
            {
                // Only the text before the first dot is parsed; anything after it is ignored.
                string[] x = str.Split('.');

                if (!int.TryParse(x[0], out int codigoRevenda))
                {
                    continue;
                }

                // Commas go only between codes, never at the start or end.
                if (revendas.Length > 0)
                {
                    revendas.Append(',');
                }

                revendas.Append(codigoRevenda);
            }

            return revendas.ToString();
        }
        /// <summary>
        /// Returns the dealership parameter DTA_LIMITE_VER_PROPOSTA, or a fixed floor date when the
        /// parameter is not later than that floor. The result is therefore never earlier than the
        /// floor.
        /// </summary>
        private DateTime DataLimiteVerProposta(int empresa, int revenda)
        {
            CultureInfo infoCultura = new CultureInfo("pt-BR");
            string padacaoData = "dd/MM/yyyy";
            // The floor is parsed with an explicit day/month/year pattern and pt-BR culture, so it
            // does not depend on the server's culture.
            var DtPadrao = DateTime.ParseExact("30/12/1899", padacaoData, infoCultura);

            DateTime dtLimite = new VeiParametroModulo().ObterParametro<DateTime>(empresa, revenda, "DTA_LIMITE_VER_PROPOSTA", null);

            if (dtLimite > DtPadrao)
            {
                return dtLimite;
            }

            return DtPadrao;
        }

        /// <summary>
        /// Builds the optional filters as a string of AND clauses. The target query must already
        /// have a WHERE clause and the aliases p, cc, ft and v. A model with no filters set still
        /// produces one clause, the situation filter below.
        /// </summary>
        public string RetornaFiltrosResultado(AprovacaoGerencialFiltroModel model)
        {
            string sql = "";

            // Each filter is added only when its value is present. Its placeholder is then bound
            // from the caller's parameter object.
            if (model.Proposta != null)
            {
                sql += "   and p.proposta = :Proposta";
            }

            // Only the start date switches the range on, and the end date must then be non-null.
            // RetornaDadosAprovacaoProposta guarantees this, but any other caller of this public
            // method has to set DtaEmissaoFin itself.
            if (model.DtaEmissaoIni != null)
            {
                sql += " and p.DTA_EMISSAO between :DtaEmissaoIni AND :DtaEmissaoFin ";
            }

            // Null, zero and negative client codes all skip this filter.
            if (model.Cliente.GetValueOrDefault(0) > 0)
            {
                sql += "    and cc.cliente = :Cliente";
            }

            // The name uses LIKE, while Veiculo and Chassi below need exact matches. Null and
            // empty strings both mean no filter.
            if (model.Nome != "" && model.Nome != null)
            {
                sql += "  and ft.nome like :Nome ";
            }

            if (model.Veiculo != "" && model.Veiculo != null)
            {
                sql += "  and p.veiculo = :Veiculo";
            }

            if (model.Chassi != "" && model.Chassi != null)
            {
                sql += "  and v.chassi = :Chassi";
            }

            // For 'N' or 'U', the new/used flag comes from the vehicle row, or from the proposal's
            // VEI_PROPOSTA_VEICULO row when no vehicle is linked. Any other value, including null,
            // applies no filter.
            if (model.NovoUsado == "N")
            {
                sql += @" AND COALESCE(V.NOVO_USADO, 
                           (Select NOVO_USADO from VEI_PROPOSTA_VEICULO
                            where EMPRESA  = P.EMPRESA
                            and REVENDA  = P.REVENDA
                            and PROPOSTA = P.PROPOSTA)) = 'N'";
            }

            if (model.NovoUsado == "U")
            {
                sql += @" AND COALESCE(V.NOVO_USADO, 
                           (Select NOVO_USADO from VEI_PROPOSTA_VEICULO
                            where EMPRESA  = P.EMPRESA
                            and REVENDA  = P.REVENDA
                            and PROPOSTA = P.PROPOSTA)) = 'U'";
            }

            // A null list hides internal ('I') proposals. An empty list applies no situation
            // filter at all, so internal proposals appear. A non-empty list matches exactly the
            // listed codes.
            if (model.SituacaoProposta == null)
            {
                sql += "   AND P.SITUACAO NOT IN ('I')";
            }
            else if (model.SituacaoProposta.Count > 0)
            {
                sql += "  AND P.SITUACAO IN :SituacaoProposta ";
            }

            // Sale types are filtered only for a non-empty list; null and empty both return all
            // types.
            if (model.TipoVenda != null && model.TipoVenda.Count > 0)
            {
                sql += " AND P.TIPO_VENDA IN :TipoVenda ";
            }

            return sql;
        }

        /// <summary>
        /// Altera o status da proposta
        /// </summary>
        /// <param name="empresa">Código da empresa negociação</param>
        /// <param name="revenda">Código da revenda negociação</param>
        /// <param name="proposta">Código da proposta negociação</param>
        /// <param name="statusPropostaRennotia">Status da proposta no Mercedes</param>
        /// <param name="transaction">Transação do banco de dados</param>
        public string AlterarStatusSituacaoProposta(int empresa, int revenda, long proposta, string statusPropostaRennotia, IDbTransaction transaction = null)
        {
            // Writes only the RENNOTIA status column; the situation and the send flag are left
            // unchanged.
            string sqlUpdate = @"   UPDATE VEI_PROPOSTA
                            SET STATUS_PROPOSTA_RENNOTIA = :StatusPropostaRennotia
                            WHERE PROPOSTA = :PropostaId
                                AND EMPRESA = :Empresa
                                AND REVENDA = :Revenda";

            // The outcome is reported only in the returned text. An unknown key affects zero rows
            // and returns the "nothing changed" message instead of raising an error.
            if (DbContext.Execute(sqlUpdate, new { Empresa = empresa, Revenda = revenda, PropostaId = proposta, StatusPropostaRennotia = statusPropostaRennotia }, transaction) > 0)
            {
                return "Registro alterado com sucesso.";
            }

            return "Nenhum registro foi alterado.";
        }

        /// <summary>
        /// Obtém a situação e status da proposta no RENNOTIA da negociação posta
        /// </summary>
        /// <param name="empresa">Código da empresa negociação</param>
        /// <param name="revenda">Código da revenda negociação</param>
        /// <param name="proposta">Código da proposta negociação</param>
        /// <param name="transaction">Transação do banco de dados</param>
        public DadosPropostaRennotia ObterDadosPropostaRennotia(int empresa, int revenda, long proposta, IDbTransaction transaction = null)
        {
            // The column aliases match the properties of DadosPropostaRennotia, so the single row
            // maps by name. The key is the full empresa, revenda and proposta triple.
            string sqlSelect = @"SELECT VP.SITUACAO_PROPOSTA_RENNOTIA SituacaoPropostaRennotia
	                            , VP.STATUS_PROPOSTA_RENNOTIA StatusPropostaRennotia
                           FROM VEI_PROPOSTA VP
                           WHERE VP.EMPRESA = :Empresa
	                            AND VP.REVENDA = :Revenda 
	                            AND VP.PROPOSTA = :Proposta ";

            var parametros = new { Empresa = empresa, Revenda = revenda, Proposta = proposta };

            // Passing the caller's transaction lets this read see changes made earlier in that
            // same transaction.
            return DbContext.Obter<DadosPropostaRennotia>(sqlSelect, parametros, transaction);
        }

        /// <summary>
        /// Salva a situação da proposta no Mercedes
        /// </summary>
        /// <param name="empresa">Código da empresa negociação</param>
        /// <param name="revenda">Código da revenda negociação</param>
        /// <param name="proposta">Código da proposta negociação</param>
        /// <param name="situacaoPropostaRennotia">Situação da proposta no Mercedes</param>
        /// <param name="transaction">Transação do banco de dados</param>
        public string SalvarSituacaoPropostaRennotia(int empresa, int revenda, long proposta, string situacaoPropostaRennotia, IDbTransaction transaction = null)
        {
            // Wraps the arguments in a request and delegates, so both overloads run the same
            // UPDATE, including the reset of ENVIO_RENNOTIA.
            return SalvarSituacaoPropostaRennotia(new AlterarStatusPropostaRennotiaRequest
            {
                Empresa = empresa,
                Revenda = revenda,
                Proposta = proposta,
                SituacaoPropostaRennotia = situacaoPropostaRennotia
            }, transaction);
        }

        /// <summary>
        /// Salva a situação da proposta no Mercedes
        /// </summary>
        /// <param name="request">Request do serviço de alterar status na proposta RENNOTIA</param>
        /// <param name="transaction">Transação do banco de dados</param>
        public string SalvarSituacaoPropostaRennotia(AlterarStatusPropostaRennotiaRequest request, IDbTransaction transaction = null)
        {
            // Sets ENVIO_RENNOTIA back to 'N' whenever the situation is saved.
            // AlterarStatusPropostaEnvioRennotia is what sets it to 'S'.
            string sqlUpdate = @"UPDATE VEI_PROPOSTA 
                           SET SITUACAO_PROPOSTA_RENNOTIA = :SituacaoPropostaRennotia
                             , ENVIO_RENNOTIA = 'N'
                            WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND PROPOSTA = :Proposta";


            // The request is bound by property name, so Empresa, Revenda, Proposta and
            // SituacaoPropostaRennotia must match the placeholders.
            if (DbContext.Execute(sqlUpdate, request, transaction) > 0)
            {
                return "Registro alterado com sucesso.";
            }

            return "Nenhum registro foi alterado.";
        }

        /// <summary>
        /// Altera o status da proposta na integração do RENNOTIA
        /// </summary>
        /// <param name="empresa">Código da empresa negociação</param>
        /// <param name="revenda">Código da revenda negociação</param>
        /// <param name="proposta">Código da proposta negociação</param>
        /// <param name="propostaRennotia">Número da proposta gerado no RENNOTIA</param>
        /// <param name="transaction">Transação do banco de dados</param>
        public string AlterarStatusPropostaEnvioRennotia(int empresa, int revenda, long proposta, string propostaRennotia, IDbTransaction transaction = null)
        {
            // Stores the proposal number RENNOTIA generated together with the sent flag. Because
            // saving the situation later clears the flag, the order of the two calls decides its
            // final value.
            string sqlUpdate = @"   UPDATE VEI_PROPOSTA
                            SET ENVIO_RENNOTIA = 'S'
                                , PROPOSTA_RENNOTIA = :PropostaRennotia
                            WHERE PROPOSTA = :PropostaId
                                AND EMPRESA = :Empresa
                                AND REVENDA = :Revenda";

            // The placeholder is named PropostaId rather than after the column, so the anonymous
            // object must use that name.
            if (DbContext.Execute(sqlUpdate, new { Empresa = empresa, Revenda = revenda, PropostaId = proposta, PropostaRennotia = propostaRennotia }, transaction) > 0)
            {
                return "Registro alterado com sucesso.";
            }

            return "Nenhum registro foi alterado.";
        }

        /// <summary>
        /// Busca as propostas abertas do cliente que possuem negociação, emitidas na mesma data da proposta informada
        /// </summary>
        /// <param name="empresa">Empresa da proposta</param>
        /// <param name="revenda">Revenda da proposta</param>
        /// <param name="codCliente">Código do cliente</param>
        /// <param name="proposta">Número da proposta</param>
        public List<PropostaDuplicada> BuscaPropostasSituacaoAbertaPorCliente(int empresa, int revenda, long codCliente, long proposta, long contato, IDbTransaction transaction = null)
        {
            // The subselect reads the issue date of the reference proposal. If that proposal does
            // not exist, the date is null, the comparison fails and the list is empty. The inner
            // join to VEI_NEGOCIACAO drops open proposals with no negotiation and yields one row
            // per negotiation row, so a proposal can appear more than once.
            string sql = @"SELECT VP.PROPOSTA Proposta
		                        	, VN.VAL_VEICULO ValorVeiculo
                                FROM VEI_PROPOSTA VP
                                    INNER JOIN CAC_CONTATO CC ON CC.EMPRESA = VP.EMPRESA AND CC.REVENDA = VP.REVENDA AND CC.CONTATO = VP.CONTATO
	                                INNER JOIN FAT_CLIENTE FC ON FC.CLIENTE = CC.CLIENTE
	                                INNER JOIN VEI_NEGOCIACAO VN ON VN.PROPOSTA = VP.PROPOSTA AND VN.EMPRESA = VP.EMPRESA AND VN.REVENDA = VP.REVENDA
                                WHERE VP.EMPRESA = :Empresa
                                    AND VP.REVENDA = :Revenda
                                    AND FC.CLIENTE = :Cliente
                                    AND VP.SITUACAO = 0 -- Proposta com situação aberta
                                    AND VP.PROPOSTA <> :Proposta
                                    AND VP.CONTATO_ORIGINAL_RENNOTIA = :Contato
                                    AND VP.DTA_EMISSAO = ( SELECT VPT.DTA_EMISSAO FROM VEI_PROPOSTA VPT WHERE VPT.EMPRESA = :Empresa AND VPT.REVENDA = :Revenda AND VPT.PROPOSTA = :Proposta )";

            // Situation 0 means open. A proposal counts as a match only on the same issue date and
            // the same original RENNOTIA contact.
            return DbContext.ObterLista<PropostaDuplicada>(sql, new { Empresa = empresa, Revenda = revenda, Cliente = codCliente, Proposta = proposta, Contato = contato }, transaction);
        }

        /// <summary>
        /// Retorna a quantidade de propostas utilizando o contato como referência
        /// </summary>
        public int QuantidadePropostasPorContato(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Counts a proposal if the contact is either its current contact or its original RENNOTIA
            // contact. Each proposal counts once even when both match.
            string sql = @"SELECT COUNT(*)
  	                          FROM VEI_PROPOSTA VP 
                        INNER JOIN CAC_CONTATO CC ON CC.EMPRESA = VP.EMPRESA 
						                         AND CC.REVENDA = VP.REVENDA 
					   	                         AND CC.CONTATO = VP.CONTATO
                        INNER JOIN FAT_CLIENTE FC ON FC.CLIENTE = CC.CLIENTE
                             WHERE VP.EMPRESA = :Empresa
                               AND VP.REVENDA = :Revenda
                               AND (VP.CONTATO = :Contato OR VP.CONTATO_ORIGINAL_RENNOTIA = :Contato)";

            // Because of the inner joins, a proposal is counted only when its current contact has
            // a CAC_CONTATO row with an existing client. This holds even when the match was on the
            // original contact.
            return DbContext.ObterScalar<int>(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato }, transaction);
        }

        /// <summary>
        /// Busca os dados da proposta para identificação do contato de origem
        /// </summary>
        /// <param name="empresa">Empresa que deseja buscar a proposta</param>
        /// <param name="revenda">Revenda que deseja buscar a proposta</param>
        /// <param name="proposta">Proposta que deseja buscar</param>
        /// <param name="transaction">Transação do banco</param>
        public DadosPropostaClienteVeiculo BuscaDadosPropostaVeiculo(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            // Resolves the client through the proposal's current contact. No row comes back when
            // the proposal, its contact or the client is missing. The columns are not aliased, so
            // mapping relies on the result type's property names matching the column names.
            string sql = @"SELECT VP.EMPRESA,
                                   VP.REVENDA,
                                   VP.PROPOSTA,
                                   FC.CLIENTE,
                                   VP.CONTATO,
                                   VP.VENDEDOR
                              FROM VEI_PROPOSTA VP
                        INNER JOIN CAC_CONTATO CC ON CC.EMPRESA = VP.EMPRESA 
                                                 AND CC.REVENDA = VP.REVENDA 
                                                 AND CC.CONTATO = VP.CONTATO
                        INNER JOIN FAT_CLIENTE FC ON FC.CLIENTE = CC.CLIENTE
                             WHERE VP.EMPRESA = :Empresa
                               AND VP.REVENDA = :Revenda
                               AND VP.PROPOSTA = :Proposta";

            return DbContext.Obter<DadosPropostaClienteVeiculo>(sql, new { Empresa = empresa, Revenda = revenda, Proposta = proposta }, transaction);
        }

        /// <summary>
        /// Replaces every listed column of one proposal with the values in registro and locates the
        /// row through identificadorRegistro. The parameter object built from both must supply the
        /// new values as well as the OriginalEmpresa, OriginalRevenda and OriginalProposta key.
        /// </summary>
        public string AlteraRegistroVeiProposta(VeiPropostaModel registro, VeiPropostaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // EMPRESA, REVENDA and PROPOSTA are also set, so this statement can move a proposal to
            // a new key. Every listed column is overwritten, so registro must carry the current
            // values of any field the caller does not mean to change.
            var sql = @"UPDATE VEI_PROPOSTA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						PROPOSTA = :Proposta,
						VENDEDOR = :Vendedor,
						NEGOCIACAO_FINAL = :NegociacaoFinal,
						EMPRESA_VEICULO = :EmpresaVeiculo,
						VEICULO = :Veiculo,
						CONTATO = :Contato,
						DTA_EMISSAO = :DtaEmissao,
						SITUACAO = :Situacao,
						DTA_APROVACAO_GERENTE = :DtaAprovacaoGerente,
						DTA_APROVACAO_FINANCEIRO = :DtaAprovacaoFinanceiro,
						OBSERVACAO_INTERNA = :ObservacaoInterna,
						PEDIDO = :Pedido,
						TIPO_VENDA = :TipoVenda,
						VD_PAGA_FABRICA = :VdPagaFabrica,
						PRIMEIRA_MOTO = :PrimeiraMoto,
						MARCA_PRIMEIRA_MOTO = :MarcaPrimeiraMoto,
						MODELO_MOTO_ANTERIOR = :ModeloMotoAnterior,
						PEDIDO_FORD = :PedidoFord,
						DESC_ARRENDATARIO = :DescArrendatario,
						PROPOSTA_FIB = :PropostaFib,
						LOG_RENAULT = :LogRenault,
						CODTRIBUTACAO_VEICULO = :CodtributacaoVeiculo,
						BANCO_PEDIDO = :BancoPedido,
						OBSERVACAO = :Observacao,
						PEDIDO_FABRICA = :PedidoFabrica,
						COMENTARIOS = :Comentarios,
						VEICULO_PREMIACAO = :VeiculoPremiacao,
						USU_LIBERACAO_PORTARIA = :UsuLiberacaoPortaria,
						DTA_LIBERACAO_PORTARIA = :DtaLiberacaoPortaria,
						CLIENTE_USUARIO = :ClienteUsuario,
						COD_RELAC_PROPRIETARIO = :CodRelacProprietario,
						ORDEM_COMPRA_CLIENTE = :OrdemCompraCliente,
						VAL_PRESENTE_VENDA = :ValPresenteVenda,
						DTA_CALCULO_CUSTEIO = :DtaCalculoCusteio,
						PRC_PUBLICO_VD = :PrcPublicoVd,
						VLR_DESCONTO_VD = :VlrDescontoVd,
						PER_DESCONTO_VD = :PerDescontoVd,
						VLR_COMISSAO_VD = :VlrComissaoVd,
						PER_COMISSAO_VD = :PerComissaoVd,
						VLR_CORTESIA_VD = :VlrCortesiaVd,
						NRO_PROCESSO_VD = :NroProcessoVd,
						SEGMENTO_VD = :SegmentoVd,
						NRO_NOTA_VD = :NroNotaVd,
						DTA_BAIXA_VD = :DtaBaixaVd,
						DTA_CHEGADA_FAB_VD = :DtaChegadaFabVd,
						DTA_ENTREGA_VD = :DtaEntregaVd,
						DTA_CREDITO_VD = :DtaCreditoVd,
						OBSERVACAO_1_VD = :Observacao1Vd,
						OBSERVACAO_2_VD = :Observacao2Vd,
						DTA_ENTRADA_SAIDA_NFE = :DtaEntradaSaidaNfe,
						MOTIVO_COMPRA = :MotivoCompra,
						ID_CREDLINE = :IdCredline,
						TRANSFERENCIA_AUTOMATICA = :TransferenciaAutomatica,
						TIPO_INTEGRACAO_FI = :TipoIntegracaoFi,
						ENVIADO_DATAMART = :EnviadoDatamart,
						FIRM_ORDER = :FirmOrder,
						CLIENTE_PROPRIETARIO = :ClienteProprietario,
						CLIENTE_RESPONSAVEL = :ClienteResponsavel,
						TIPO_PINTURA_VD = :TipoPinturaVd,
						TIPO_VENDA_VD = :TipoVendaVd,
						PROPOSTA_MASTER = :PropostaMaster,
						COD_ITEM_PEDIDO_COMPRA = :CodItemPedidoCompra,
						ID_INTEGRACAO = :IdIntegracao,
						BARRAMENTO_INTEGRACAO = :BarramentoIntegracao,
						NRO_SOLICITACAO = :NroSolicitacao,
						ACEITA_SMS = :AceitaSms,
						ACEITA_WHATSAPP = :AceitaWhatsapp,
						ACEITA_CONTATADO = :AceitaContatado,
						RECEBE_EMAIL = :RecebeEmail,
						DOCTOS_ECOMMERCE_VALIDADOS = :DoctosEcommerceValidados,
						PRIRALOR_RETAIL_ORDER_NO = :PriralorRetailOrderNo,
						PRIRALOR_STATUS_INTEGRACAO = :PriralorStatusIntegracao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND PROPOSTA = :OriginalProposta";

            try
            {
                // Success requires at least one row to match the original key. Otherwise the
                // "nothing updated" message is returned and no error is raised.
                if (DbContext.Execute(sql, new VeiPropostaUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }

                return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                // Any database error is rethrown as BeltaroException with code 412, and the full
                // inner exception text is appended to the message.
                throw new BeltaroException($"Erro ao atualizar registro na tabela '{"VEI_PROPOSTA"}'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412, "", null);
            }
        }
    }
}
