/*
 * Builds the analytic rows of the delivery quality report: one query loads the fichas that match
 * the request filters, then each ficha gets three more queries for its activities, appraisals and
 * payments, bundled into one row. MontaFiltrosSql turns the request into a WHERE text plus a
 * parameter object, and ObterFichas splices that text into the main query and passes the object to
 * DbContext.ObterLista. The per-ficha queries take Empresa, Revenda and Ficha from the row
 * ObterFichas returned and write them straight into their SQL text. For N fichas the report runs 1
 * + 3N queries, and rows come back in the CF.FICHA order of the main query.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using MelveLin.DTO.Models.Fabrica.Selrozo.Relatorios;
using MelveLin.Utils;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    public partial class QualidadeDeEntregaReport : BaseModulo
    {
        private void Analitico(QualidadeDeEntregaRequest Filtros)
        {
            AnaliticoCarregarDados(Filtros);
        }

        /// <summary>
        /// Fills the model row by row: with 20 fichas this runs 61 queries, 1 for the list and 3
        /// per ficha. When no ficha matches, the result still has an empty Analitico list rather
        /// than null, because the list is created up front.
        /// </summary>
        public QualidadeDeEntregaModel AnaliticoCarregarDados(QualidadeDeEntregaRequest Filtros)
        {
            var dados = new QualidadeDeEntregaModel()
            {
                Analitico = new List<AnaliticoQualidadeDeEntregaModel>()
            };
            var fichas = ObterFichas(Filtros);
            foreach (var ficha in fichas)
            {
                var analiticoLinha = new AnaliticoQualidadeDeEntregaModel()
                {
                    Ficha = new FichaQualidadeDeEntregaModel()
                };

                // The row from the main query is kept as is, and its Empresa, Revenda and Ficha
                // key the three detail lookups below, so these fields must be filled by
                // ObterFichas.
                analiticoLinha.Ficha = ficha;
                // Activities come back ordered by ID_ATIVIDADE, appraisals in no set order, and
                // payments ordered by NUMERO_PAGAMENTO.
                analiticoLinha.Atividades = ObterAtividadesFicha(ficha.Empresa, ficha.Revenda, ficha.Ficha);
                analiticoLinha.Avaliacoes = ObterAvaliacoesFicha(ficha.Empresa, ficha.Revenda, ficha.Ficha);
                analiticoLinha.Pagamentos = ObterPagamentosFicha(ficha.Empresa, ficha.Revenda, ficha.Ficha);

                dados.Analitico.Add(analiticoLinha);
            }

            return dados;
        }

        /// <summary>
        /// The contact is joined with an inner join, so a ficha whose principal contact has no
        /// CAC_CONTATO row is dropped. Every other source is a left join, so a missing model,
        /// proposal or return leaves nulls. A left join that matches several rows, such as several
        /// proposals for one contact, repeats the ficha once per match.
        /// </summary>
        private List<FichaQualidadeDeEntregaModel> ObterFichas(QualidadeDeEntregaRequest Filtros)
        {
            // Item1 is the WHERE text, which already starts with the keyword, and Item2 is the
            // parameter object that any placeholders in that text refer to.
            var filtros = MontaFiltrosSql(Filtros);

            // MODELO picks the model from the vehicle, then the order, then the interest, through
            // COALESCE, and falls back to the family description when no model row matches.
            // Interesse maps 'N' and 'U', and any other NOVO_USADO value, null included, becomes
            // 'VENDA DIRETA'. DtaDevolucao is the processing date of a status 'F' movement whose
            // FATOPERACAO_ORIGINAL points at one of the contact's status 'F' operations, and it is
            // null when there is none.
            string sql = $@"select CF.EMPRESA as Empresa,
                                CF.REVENDA as Revenda,
                                CF.FICHA as Ficha,
                                CAC.NomeCliente,
                                CAC.NomeVendedor,
                                MODELO.DES_FAMILIA as DesFamilia,
                                MODELO.DES_MODELO as DesModelo,
		                        VFS.VAL_RECURSO_PROPRIO as NegValRecursoProprio,
								VFS.VAL_FINANCIAMENTO as NegValFinanciamento,
								VFS.VAL_LEASING as NegValLeasing,
								VFS.VAL_CONSORSIO as NegValConsorcio,
								VFS.VAL_USADO_TROCA as NegValUsadoNaTroca,
                                VPR.PROPOSTA,
                                VPR.DTA_EMISSAO as DataProposta,
                                MODELO.DTA_ENTRADA_ESTOQUE as DtaEstoque,
	                            DEVVEI.DtaDevolucao,
	                            MODELO.CHASSI,
	                            CASE CAC.NOVO_USADO
	                               WHEN 'N' THEN 'NOVO'
	                               WHEN 'U' THEN 'USADO'
	                               ELSE 'VENDA DIRETA'
	                            END Interesse
                           from CAC_FICHA CF
                          inner join (select CAC.EMPRESA,
	                                         CAC.REVENDA,
	                                         CAC.CONTATO,
	                                         CAC.USUARIO_ENCAMINHADO,
	                                         CAC.CLIENTE,
	                                         CAC.NOVO_USADO,
	                                         GUR.NOME as NomeVendedor,
	                                         CLI.NOME as NomeCliente
                                        from CAC_CONTATO CAC
	                                    left join (select GUR.USUARIO,
	                                                      GUR.NOME
	                                                 from GER_USUARIO GUR) GUR on (GUR.USUARIO = CAC.USUARIO_ENCAMINHADO)
	                                    left join (select CLI.CLIENTE,
	                                                      CLI.NOME
                                                     from FAT_CLIENTE CLI) CLI on (CLI.CLIENTE = CAC.CLIENTE)
	                                 ) CAC on (CAC.EMPRESA = CF.EMPRESA and CAC.REVENDA = CF.REVENDA and CAC.CONTATO = CF.CONTATO_PRINCIPAL)
	                       left join (select COALESCE(VM.DES_MODELO, VF.DES_FAMILIA) DES_MODELO,
	                                         VF.FAMILIA,
	                                         VF.DES_FAMILIA,
	                                         CF.EMPRESA,
	                                         CF.REVENDA,
	                                         CF.FICHA,
	                                         VV.DTA_ENTRADA_ESTOQUE,
	                                         VV.CHASSI
	                                    from CAC_FICHA CF
                                       inner join (select EMPRESA,
                                                          REVENDA,
	                                                      CONTATO,
	                                                      FAMILIA,
	                                                      MODELO
	                                                 from CAC_INTERESSE) CI on(CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)
	                                    left join (select EMPRESA,
	                                                      REVENDA,
	                                                      PROPOSTA,
	                                                      CONTATO,
	                                                      VEICULO,
	                                                      PEDIDO
	                                                 from VEI_PROPOSTA) VPR on(VPR.EMPRESA = CF.EMPRESA and VPR.REVENDA = CF.REVENDA and VPR.CONTATO = CF.CONTATO_PRINCIPAL)
	                                     left join (select EMPRESA,
	                                                       VEICULO,
	                                                       MODELO,
	                                                       DTA_ENTRADA_ESTOQUE,
	                                                       CHASSI
	                                                  from VEI_VEICULO) VV on(VV.EMPRESA = VPR.EMPRESA and VV.VEICULO = VPR.VEICULO)
	                                     left join (select EMPRESA,
	                                                       PEDIDO,
	                                                       MODELO
	                                                  from VEI_PEDIDO) VPE on(VPE.EMPRESA = VPR.EMPRESA and VPE.PEDIDO = VPR.PEDIDO)
	                                     left join (select EMPRESA,
	                                                       FAMILIA,
	                                                       MODELO,
	                                                       DES_MODELO
	                                                  from VEI_MODELO) VM on (VM.EMPRESA = CF.EMPRESA and VM.MODELO = COALESCE(VV.MODELO, VPE.MODELO, CI.MODELO))
	                                    inner join (select EMPRESA,
	                                                       FAMILIA,
	                                                       DES_FAMILIA
	                                                  from VEI_FAMILIA) VF on(VF.EMPRESA = CF.EMPRESA and VF.FAMILIA = COALESCE(VM.FAMILIA, CI.FAMILIA))
	                                 ) MODELO on (MODELO.EMPRESA = CF.EMPRESA and MODELO.REVENDA = CF.REVENDA and MODELO.FICHA = CF.FICHA)
						   left join (select VFS.EMPRESA,
						                     VFS.REVENDA,
						                     VFS.CONTATO,
						                     VFS.VAL_RECURSO_PROPRIO,
											 VFS.VAL_FINANCIAMENTO,
											 VFS.VAL_LEASING,
											 VFS.VAL_CONSORSIO,
											 VFS.VAL_USADO_TROCA
											from VEI_FORMACAO_SIMPLIFICADA VFS
										 ) VFS on (VFS.EMPRESA = CF.EMPRESA and VFS.REVENDA = CF.REVENDA and VFS.CONTATO = CF.CONTATO_PRINCIPAL)
						   left join (select VP.EMPRESA,
						                     VP.REVENDA,
						                     VP.CONTATO,
						                     VP.PROPOSTA,
						                     coalesce(VP.NEGOCIACAO_FINAL,1) as NEGOCIACAO_FINAL,
						                     VP.DTA_EMISSAO,
						                     VP.SITUACAO,
						                     VP.TIPO_VENDA
											from VEI_PROPOSTA VP
										 ) VPR on (VPR.EMPRESA = CF.EMPRESA and VPR.REVENDA = CF.REVENDA and VPR.CONTATO = CF.CONTATO_PRINCIPAL)
						   left join (select ORI.EMPRESA,
						                     ORI.REVENDA,
						                     ORI.CONTATO,
						                     ORI.FATOPERACAO,
						                     FMC.DTA_PROCESSAMENTO as DtaDevolucao
						                from FAT_MOVIMENTO_CAPA ORI
						                left join (select FMC.EMPRESA,
						                                  FMC.REVENDA,
						                                  FMC.FATOPERACAO_ORIGINAL,
						                                  FMC.DTA_PROCESSAMENTO
						                             from FAT_MOVIMENTO_CAPA FMC
					                                where FMC.STATUS = 'F'
						                      ) FMC on (FMC.EMPRESA = ORI.EMPRESA and FMC.REVENDA = ORI.REVENDA and FMC.FATOPERACAO_ORIGINAL = ORI.FATOPERACAO)
						               where ORI.STATUS = 'F'
										 ) DEVVEI on (DEVVEI.EMPRESA = CF.EMPRESA and DEVVEI.REVENDA = CF.REVENDA and DEVVEI.CONTATO = CF.CONTATO_PRINCIPAL)
		                       {filtros.Item1}
                               order by CF.FICHA"
                ;
            // The parameters from MontaFiltrosSql go with this query only; the detail queries
            // below run without a parameter object.
            return DbContext.ObterLista<FichaQualidadeDeEntregaModel>(sql, filtros.Item2);
        }

        /// <summary>
        /// DesStatus translates the five known status letters, and any other letter gives a null
        /// DesStatus. The contact form is reached through the activity's providencia, so it is null
        /// when the activity has no matching providencia or form row.
        /// </summary>
        private List<AtividadesQualidadeDeEntregaModel> ObterAtividadesFicha(int Empresa, int Revenda, long Ficha)
        {
            // The three keys are numbers written straight into the text, so the query needs no
            // parameter object; the ficha 1234 of empresa 1, revenda 2 yields "CA.FICHA = 1234".
            string Sql = $@" select CA.FICHA,
						            CA.ID_ATIVIDADE as IdAtividade,
						            CA.COD_ATIVIDADE as CodAtividade,
						            CA.STATUS,
				                    case CA.STATUS
				                    when 'R' then 'Realizado'
				                    when 'P' then 'Pendente'
				                    when 'N' then 'Não Realizado'
				                    when 'C' then 'Cancelado'
				                    when 'A' then 'Reagendado'
				                    end DesStatus,
						            CA.DTA_ATIVIDADE as DtaAtividade,
						            CA.DTA_CONTATO_REALIZADO as DtaRealizacao,
						            CA.DTA_CONTATO_AGENDADO as DtaAgendamento,
						            CFC.DES_FORMA_CONTATO as DesFormaContato
						       from CAC_ATIVIDADE CA
						       left join (select CP.EMPRESA,
				 			 	                  CP.REVENDA,
							                      CP.CONTATO,
							                      CP.PROVIDENCIA,
							                      CP.FORMA_CONTATO
										     from CAC_PROVIDENCIA CP
										 ) CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
							   left join (select CFC.EMPRESA,
				   			              CFC.FORMA_CONTATO,
				            			  CFC.TIPO_CONTATO,
				             			  CFC.DES_FORMA_CONTATO
									     from CAC_FORMA_CONTATO CFC
           								 ) CFC on (CFC.EMPRESA = CP.EMPRESA and CFC.FORMA_CONTATO = CP.FORMA_CONTATO)
					      where CA.EMPRESA = {Empresa}
                                and CA.REVENDA = {Revenda}
                                and CA.FICHA = {Ficha}
                              order by CA.ID_ATIVIDADE";

            return DbContext.ObterLista<AtividadesQualidadeDeEntregaModel>(Sql);
        }

        /// <summary>
        /// Only appraisals linked to the ficha with link type 'A' or 'R' are returned, in no
        /// guaranteed order. The model name is looked up by the Selrozo FIPE code when present,
        /// otherwise by the plain FIPE code. It is null when no version or model row matches.
        /// </summary>
        private List<AvaliacaoQualidadeDeEntregaModel> ObterAvaliacoesFicha(int Empresa, int Revenda, long Ficha)
        {
            // An appraisal linked to the same ficha by more than one 'A' or 'R' row in
            // VEI_AVALIACAO_FICHA appears once per link.
            string Sql = $@" select VAF.FICHA,
									VA.AVALIACAO,
									VA.AVALIACAO_SELROZO as AvaliacaoSelrozo,
									VA.DTA_AVALIACAO as DtaAvaliacao,
									VA.DTA_VALIDADE as DtaValidade,
									TAM.NOME_MODELO as DesModelo,
									VA.ANO_FABRICACAO as AnoFabricacao,
									VA.ANO_MODELO as AnoModelo,
									VA.KILOMETRAGEM as Km,
									VA.VAL_AVALIACAO as ValAvaliacao
								from VEI_AVALIACAO VA
								inner join (select VAF.EMPRESA,
											VAF.AVALIACAO,
											VAF.REVENDA,
											VAF.FICHA
											from VEI_AVALIACAO_FICHA VAF
											where VAF.TIPO in ('A', 'R')
										) VAF on (VAF.EMPRESA = VA.EMPRESA and VAF.AVALIACAO = VA.AVALIACAO)
								left join (select TAV.EMPRESA,
												TAV.REVENDA,
												TAV.CODIGO_FIPE_VERSAO,
												TAV.CODIGO_MARCA,
												TAV.CODIGO_MODELO
											from TOY_AUTOMAKER_VERSOES TAV
										) TAV on (TAV.EMPRESA = VA.EMPRESA and TAV.REVENDA = VAF.REVENDA and TAV.CODIGO_FIPE_VERSAO = coalesce(VA.COD_FIPE_SELROZO, VA.COD_FIPE))
								left join (select TAM.EMPRESA,
												TAM.REVENDA,
												TAM.CODIGO_MARCA,
												TAM.CODIGO_MODELO,
												TAM.NOME_MODELO
											from TOY_AUTOMAKER_MODELOS TAM
										) TAM on (TAM.EMPRESA = TAV.EMPRESA and TAM.REVENDA = TAV.REVENDA and TAM.CODIGO_MARCA = TAV.CODIGO_MARCA and TAM.CODIGO_MODELO = TAV.CODIGO_MODELO)
						    where VAF.EMPRESA = {Empresa}
                              and VAF.REVENDA = {Revenda}
                              and VAF.FICHA = {Ficha} ";

            return DbContext.ObterLista<AvaliacaoQualidadeDeEntregaModel>(Sql);
        }

        /// <summary>
        /// Only payments of the proposal's final negotiation are read, taking negotiation 1 when
        /// NEGOCIACAO_FINAL is null. The inner joins give an empty list for a ficha without a
        /// proposal, negotiation or payment. If the contact has two proposals, the payments of both
        /// are returned together, mixed in payment number order.
        /// </summary>
        private List<PagamentoQualidadeDeEntregaModel> ObterPagamentosFicha(int Empresa, int Revenda, long Ficha)
        {
            // Installment count, installment value and ALIENACAO are filled only on rows whose
            // description is exactly 'FINANCIAMENTO'. The appraisal columns are null when the
            // payment points at no appraisal.
            string Sql = $@"select CF.FICHA,
								   VP.PROPOSTA,
								   VN.NEGOCIACAO,
								   VPG.NUMERO_PAGAMENTO as NumeroPagamento,
								   VPG.DES_PAGAMENTO as DesPagamento,
								   VPG.VAL_PAGAMENTO as ValPagamento,
								   case when VPG.DES_PAGAMENTO = 'FINANCIAMENTO' then VN.QTD_PARCELAS else null end QtdParcelas,
								   case when VPG.DES_PAGAMENTO = 'FINANCIAMENTO' then VN.VAL_PARCELAS else null end ValParcelas,
                                   case when VPG.DES_PAGAMENTO = 'FINANCIAMENTO' then VN.ALIENACAO else null end Alienacao,
								   VA.AVALIACAO,
								   VA.AVALIACAO_SELROZO as AvaliacaoSelrozo,
								   VA.DTA_AVALIACAO as DtaAvaliacao,
								   VA.DTA_VALIDADE as DtaValidadeAvaliacao,
								   TAM.NOME_MODELO as DesModeloAvaliacao,
								   VA.ANO_FABRICACAO as AnoFabricacaoAvaliacao,
								   VA.ANO_MODELO as AnoModeloAvaliacao,
								   VA.KILOMETRAGEM as KmAvaliacao,
								   VA.VAL_AVALIACAO as ValAvaliacao
							  from CAC_FICHA CF
							 inner join VEI_PROPOSTA VP on (VP.EMPRESA = CF.EMPRESA and VP.REVENDA = CF.REVENDA and VP.CONTATO = CF.CONTATO_PRINCIPAL)
							 inner join VEI_NEGOCIACAO VN on (VN.EMPRESA = VP.EMPRESA and VN.REVENDA = VP.REVENDA and VN.PROPOSTA = VP.PROPOSTA and VN.NEGOCIACAO = coalesce(VP.NEGOCIACAO_FINAL,1))
							 inner join VEI_PAGAMENTO VPG on (VPG.EMPRESA = VN.EMPRESA and VPG.REVENDA = VN.REVENDA and VPG.PROPOSTA = VN.PROPOSTA and VPG.NEGOCIACAO = VN.NEGOCIACAO)
							  left join VEI_AVALIACAO VA on (VA.EMPRESA = VPG.EMPRESA and VA.AVALIACAO = VPG.AVALIACAO)
							  left join TOY_AUTOMAKER_VERSOES TAV on (TAV.EMPRESA = VA.EMPRESA and TAV.REVENDA = VPG.REVENDA and TAV.CODIGO_FIPE_VERSAO = coalesce(VA.COD_FIPE_SELROZO, VA.COD_FIPE))
							  left join TOY_AUTOMAKER_MODELOS TAM on (TAM.EMPRESA = TAV.EMPRESA and TAM.REVENDA = TAV.REVENDA and TAM.CODIGO_MARCA = TAV.CODIGO_MARCA and TAM.CODIGO_MODELO = TAV.CODIGO_MODELO)
                             where CF.EMPRESA = {Empresa}
                               and CF.REVENDA = {Revenda}
                               and CF.FICHA = {Ficha}
                              order by VPG.NUMERO_PAGAMENTO";

            return DbContext.ObterLista<PagamentoQualidadeDeEntregaModel>(Sql);
        }

        /// <summary>
        /// Builds the WHERE clause by appending "and" conditions to a fixed first condition, so
        /// every later step can start with " and ".
        /// </summary>
        private Tuple<string, dynamic> MontaFiltrosSql(QualidadeDeEntregaRequest Filtros)
        {
            // VPR is a left join in the main query, so this first condition is what drops fichas
            // whose principal contact has no proposal. A null PROPOSTA becomes 0 and fails the
            // test.
            var sqlWhere = "Where coalesce(VPR.PROPOSTA, 0) > 0";
            // Starts from the request's own object, so only the empresa/revenda step below swaps
            // it for the helper's result. All other filters are written into the text and add
            // nothing to it.
            dynamic parameters = Filtros.GetExpandibleObject();

            if (!string.IsNullOrEmpty(Filtros.EmpresaRevenda))
            {
                // The helper gets the column names and the current parameter object, and returns
                // the condition text in Command and the object to use from then on in Parameter.
                var clause = CNPUtils.GetSqlInClauseEmpresaRevenda(Filtros.EmpresaRevenda, "CF.EMPRESA", "CF.REVENDA", parameters);
                sqlWhere += $" and ({clause.Command}) ";
                parameters = clause.Parameter;
            }

            // Zero or a negative family means no family filter.
            if (Filtros.Familia > 0)
            {
                sqlWhere += $" and MODELO.FAMILIA = {Filtros.Familia} ";
            }

            // The test is > -1, so Consultor 0 still filters, adding "USUARIO_ENCAMINHADO = 0";
            // only -1 or lower means any consultant.
            if (Filtros.Consultor > -1)
            {
                sqlWhere += $" and CAC.USUARIO_ENCAMINHADO = {Filtros.Consultor} ";
            }

            // An Interesse value other than 0, 1 or 2 adds no restriction. Fichas with any
            // NOVO_USADO value are then kept, including those shown as 'VENDA DIRETA'.
            switch (Filtros.Interesse)
            {
                case 0: //N = Novo
                    sqlWhere += " and CAC.NOVO_USADO = 'N' ";
                    break;
                case 1: //S = Semi-Novo
                    sqlWhere += " and CAC.NOVO_USADO = 'U' ";
                    break;
                case 2: //C = Conjugado
                    sqlWhere += " and CAC.NOVO_USADO = 'C' ";
                    break;
            }

            // Always added, whatever TipoFicha is: the ficha must have a realized ('R') activity
            // coded 'PNF' or 'PFO' at some date.
            sqlWhere += $@" and exists (select distinct CA.FICHA
                                          from CAC_ATIVIDADE CA
                                         where CA.EMPRESA = CF.EMPRESA
                                           and CA.REVENDA = CF.REVENDA
                                           and CA.FICHA = CF.FICHA
                                           and CA.STATUS = 'R'
                                           and CA.COD_ATIVIDADE in ('PNF', 'PFO')
                                       )";

            // TipoFicha picks which event the DataIni/DataFim range applies to. For values 0 to 3
            // both dates are read through .Value, so a null date throws InvalidOperationException.
            // Any other value adds no date filter and does not read the dates.
            switch (Filtros.TipoFicha)
            {
                case 0:
                    // Case 0 needs two things in the range: the proposal emission date, and a
                    // realized 'PNF' or 'PFO' activity date. The activity that meets the check
                    // above may be a different one, outside the range.
                    sqlWhere += $@" and VPR.DTA_EMISSAO between {Filtros.DataIni.Value.PrimeiraHora().DataHoraPSql(BancoDados)}
                                                            and {Filtros.DataFim.Value.UltimaHora().DataHoraPSql(BancoDados)}
                                    and exists (select distinct CA.FICHA
                                                  from CAC_ATIVIDADE CA
                                                 where CA.EMPRESA = CF.EMPRESA
                                                   and CA.REVENDA = CF.REVENDA
                                                   and CA.FICHA = CF.FICHA
							                       and CA.STATUS = 'R'
							                       and CA.COD_ATIVIDADE in ('PNF', 'PFO')
                                                   and CA.DTA_ATIVIDADE between {Filtros.DataIni.Value.PrimeiraHora().DataHoraPSql(BancoDados)}
                                                                            and {Filtros.DataFim.Value.UltimaHora().DataHoraPSql(BancoDados)}
                                              )";
                    break;
                case 1:
                    // Case 1 needs a realized 'BFT' activity dated in the range. The proposal
                    // emission date is not limited here, nor in cases 2 and 3.
                    sqlWhere += $@" and exists (select distinct CA.FICHA
                                                  from CAC_ATIVIDADE CA
                                                 where CA.EMPRESA = CF.EMPRESA
                                                   and CA.REVENDA = CF.REVENDA
                                                   and CA.FICHA = CF.FICHA
                                                   and CA.STATUS = 'R'
                                                   and CA.COD_ATIVIDADE in ('BFT')
                                                   and CA.DTA_ATIVIDADE between {Filtros.DataIni.Value.PrimeiraHora().DataHoraPSql(BancoDados)} 
                                                                            and {Filtros.DataFim.Value.UltimaHora().DataHoraPSql(BancoDados)} 
                                               )";
                    break;
                case 2:
                    // Same pattern as case 1, with activity code 'ENT'.
                    sqlWhere += $@" and exists (select distinct CA.FICHA
                                                  from CAC_ATIVIDADE CA
                                                 where CA.EMPRESA = CF.EMPRESA
                                                   and CA.REVENDA = CF.REVENDA
                                                   and CA.FICHA = CF.FICHA
                                                   and CA.STATUS = 'R'
                                                   and CA.COD_ATIVIDADE in ('ENT')
                                                   and CA.DTA_ATIVIDADE between {Filtros.DataIni.Value.PrimeiraHora().DataHoraPSql(BancoDados)} 
                                                                            and {Filtros.DataFim.Value.UltimaHora().DataHoraPSql(BancoDados)} 
                                               )";
                    break;
                case 3:
                    // Same pattern as case 1, with activity code 'ISC'.
                    sqlWhere += $@" and exists (select distinct CA.FICHA
                                                  from CAC_ATIVIDADE CA
                                                 where CA.EMPRESA = CF.EMPRESA
                                                   and CA.REVENDA = CF.REVENDA
                                                   and CA.FICHA = CF.FICHA
                                                   and CA.STATUS = 'R'
                                                   and CA.COD_ATIVIDADE in ('ISC')
                                                   and CA.DTA_ATIVIDADE between {Filtros.DataIni.Value.PrimeiraHora().DataHoraPSql(BancoDados)} 
                                                                            and {Filtros.DataFim.Value.UltimaHora().DataHoraPSql(BancoDados)} 
                                               )";
                    break;
            }

            // Only Item2 can differ from the request's object, and only when the empresa/revenda
            // filter was applied.
            return new Tuple<string, dynamic>(sqlWhere, parameters);
        }
    }
}
