/*
 * Reads the services of a workshop attendance from the database and returns them as rows,
 * summaries and kit details. Two query builders produce SQL for active and rejected service lines,
 * sharing the joins for the service catalogue, the basket link and the summed tax withholdings.
 * The paged rejected-services method runs the rejected query, then fills each row's mechanic and
 * rebuilds its promotion option and discount. The summary method aggregates amounts per contact,
 * and the three kit methods pick a query by origin code and throw for any origin they do not list.
 * The built queries expect :Empresa, :Revenda and :Contato, plus whichever optional parameters
 * their filters add.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Televendas;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {
        /// <summary>
        /// Builds the rejected-services SQL using the solicitation number from the request's
        /// additional data, runs it through the paging helper, then enriches the returned page in
        /// place. Mechanics are loaded for the whole page in one call before promotions are loaded
        /// row by row, so each row can cost up to two more queries. The transaction parameter is
        /// handed only to the promotion lookups.
        /// </summary>
        public SQLPaginacaoResultado<ManutencaoAtendimentoServicosItem> AtendimentoAutoShopObterServicosRejeitadosPaginado(SQLPaginacaoRequest<OficinaServicosFiltro, DadosAdicionaisOficinaServicos> request, DbTransaction Transaction = null)
        {
            // pega query de serviços rejeitados do atendimento
            string query = ObterManutencaoAtendimentoServicosRejeitadosQuery(true, request.DadosAdicionais.NroSolicitacao);

            // executa paginação
            SQLPaginacaoResultado<ManutencaoAtendimentoServicosItem> result = new SQLPaginacao()
                .SQLPaginationExecute<OficinaServicosFiltro, DadosAdicionaisOficinaServicos, ManutencaoAtendimentoServicosItem>(request, query, true, "OSS.NRO_LANCAMENTO");

            // adicionado a coluna do mecanico 
            this.ofiRateioServicoMecanicoModulo.CarregarMecanicosAtendimento(result.Registros);

            // Each row is changed in place: its promotion option is replaced and its ValDesconto
            // may shrink, so the returned page already carries the reduced discount.
            result.Registros.ForEach(x =>
            {
                CarregaBeneficioBeltaroPromoAplicado(x, Transaction);
            });

            return result;
        }

        /// <summary>
        /// Obtem a query de serviço nao rejeitado de um atendimento
        /// </summary>
        /// <returns>Lista de serviço do atendimento</returns>
        public string ObterManutencaoAtendimentoServicosQuery(int? kit = null, bool filtraKit = true, long? TopmotiveIdCesta = null, bool FiltraCesta = true, int? nroSolicitacao = null)
        {
            // Filters are appended as text in a fixed order, and each one adds a named parameter
            // that the caller must then bind. Lifted comparisons on the nullable arguments are
            // false for null, so null and zero behave alike.
            string strFiltroAdicional = "";
            // Example: kit 5 keeps only that kit's lines; kit null with filtraKit false keeps only
            // lines outside any kit; kit null with filtraKit true adds no kit filter at all.
            if (kit > 0)
            {
                strFiltroAdicional += " AND OSS.KIT = :Kit ";
            }
            else if (!filtraKit)
            {
                strFiltroAdicional += " AND OSS.KIT is null ";
            }

            // Same pattern for the basket: a positive id binds :TopmotiveIdCesta, while
            // FiltraCesta false keeps only lines with no matching basket row, since ID_CESTA is
            // null when the left join finds nothing.
            if (TopmotiveIdCesta > 0)
            {
                strFiltroAdicional += " AND OCTS.ID_CESTA = :TopmotiveIdCesta ";
            }
            else if (!FiltraCesta)
            {
                strFiltroAdicional += " AND OCTS.ID_CESTA is null ";
            }

            // Without a positive number the query spans every solicitation of the contact.
            if (nroSolicitacao > 0)
            {
                strFiltroAdicional += " AND OST.NRO_SOLICITACAO = :NroSolicitacao ";
            }

            // The grouped oso subquery sums the OFI_SERVICO_OS values per solicitation, launch and
            // service, so its left join adds at most one row per requested service and coalesce
            // turns a missing match into zero. ValPcc adds CSLL, PIS ST and COFINS ST, e.g. 3 + 1
            // + 2 gives 6. The basket join takes only rows whose SITUACAO is '9', and Mecanico and
            // DesMecanico stay null when the line has no matching mechanic row.
            string strQuery = $@"SELECT OSS.EMPRESA Empresa
	                            ,OSS.REVENDA Revenda
	                            ,OSS.CONTATO Contato
	                            ,OSS.NRO_LANCAMENTO NroLancamento
	                            ,OSS.NRO_SOLICITACAO NroSolicitacao
	                            ,OSS.KIT Kit
                                ,OSS.QUANTIDADE Quantidade
                                ,OSS.SERVICO Servico
	                            ,OS.MAODEOBRA MaoDeObra 
	                            ,OSS.DESCRICAO Descricao
	                            ,OSS.VAL_UNITARIO ValUnitario
	                            ,OSS.VAL_DESCONTO ValDesconto
	                            ,coalesce(oso.ValDescontoFranquia,0) ValDescontoFranquia
		                        ,OM.MECANICO Mecanico
		                        ,OM.NOME DesMecanico
	                            ,OCTS.ID_CESTA IdCesta
	                            ,coalesce(oso.ValDescontoIrrf,0) ValDescontoIrrf
	                            ,coalesce(oso.ValPcc,0) ValPcc
	                            ,coalesce(oso.ValIssRetido,0) ValIssRetido
	                            ,coalesce(oso.ValInssRetido,0) ValInssRetido
                            FROM OFI_SERVICO_SOLICITADO OSS
                        INNER JOIN OFI_SOLICITACAO OST ON (OST.EMPRESA = OSS.EMPRESA 
                                                    AND OST.REVENDA = OSS.REVENDA 
                                                    AND OST.CONTATO = OSS.CONTATO 
                                                    AND OST.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO)
                        LEFT JOIN OFI_SERVICO OS ON (OS.EMPRESA = OSS.EMPRESA 
                                                AND OS.SERVICO = OSS.SERVICO)
                        LEFT JOIN OFI_CESTA_TOPMOTIVE_SERVICOS OCTS on (OCTS.EMPRESA = OSS.EMPRESA
                                                                    AND OCTS.REVENDA = OSS.REVENDA
                                                                    AND OCTS.CONTATO = OSS.CONTATO
                                                                    AND OCTS.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO
                                                                    AND OCTS.NRO_LANCAMENTO_SOL = OSS.NRO_LANCAMENTO
                                                                    AND OCTS.SITUACAO = '9')
                        LEFT JOIN OFI_MECANICO OM ON (OM.EMPRESA = OSS.EMPRESA 
							                        AND OM.REVENDA = OSS.REVENDA
							                        AND OSS.MECANICO = OM.MECANICO)
                      LEFT JOIN (
                      select oso.EMPRESA,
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
                            AND OSS.CONTATO = :Contato
                            {strFiltroAdicional} ";

            // The SQL is returned unexecuted; the caller binds the parameters and runs it.
            return strQuery;
        }

        /// <summary>
        /// Obtem a query de serviço rejeitados de um atendimento
        /// </summary>
        /// <returns>Lista de serviço de serviço de atendimento rejeitados</returns>
        public static string ObterManutencaoAtendimentoServicosRejeitadosQuery(bool FiltraCesta = true, int? nroSolicitacao = null)
        {
            // Static, so the paging method can call it without an instance. Only the
            // solicitation-number filter can be added here.
            string strFiltroAdicional = "";

            if (nroSolicitacao > 0)
            {
                strFiltroAdicional += " AND OST.NRO_SOLICITACAO = :NroSolicitacao ";
            }

            // Same shape as the active-services query but reads OFI_SERVICO_SOLICITADO_EXCL and
            // selects no Kit or mechanic columns; the paging method loads the mechanic separately
            // after the page is read.
            string strQuery = $@"SELECT OSS.EMPRESA Empresa
	                           ,OSS.REVENDA Revenda
	                           ,OSS.CONTATO Contato
	                           ,OSS.NRO_LANCAMENTO NroLancamento
	                           ,OSS.NRO_SOLICITACAO NroSolicitacao
	                           ,OSS.QUANTIDADE Quantidade
                               ,OSS.SERVICO Servico
	                           ,OS.MAODEOBRA MaoDeObra 
	                           ,OSS.DESCRICAO Descricao
	                           ,OSS.VAL_UNITARIO ValUnitario
	                           ,OSS.VAL_DESCONTO ValDesconto
	                           ,coalesce(oso.ValDescontoFranquia,0) ValDescontoFranquia                  
	                           ,OCTS.ID_CESTA IdCesta
	                           ,coalesce(oso.ValDescontoIrrf,0) ValDescontoIrrf
	                           ,coalesce(oso.ValPcc,0) ValPcc
	                           ,coalesce(oso.ValIssRetido,0) ValIssRetido
	                           ,coalesce(oso.ValInssRetido,0) ValInssRetido
                         FROM OFI_SERVICO_SOLICITADO_EXCL OSS
                         INNER JOIN OFI_SOLICITACAO OST ON (OST.EMPRESA = OSS.EMPRESA AND OST.REVENDA = OSS.REVENDA AND OST.CONTATO = OSS.CONTATO AND OST.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO)
                         LEFT JOIN OFI_SERVICO OS ON (OS.EMPRESA = OSS.EMPRESA AND OS.SERVICO = OSS.SERVICO)
                         LEFT JOIN OFI_CESTA_TOPMOTIVE_SERVICOS OCTS on (OCTS.EMPRESA = OSS.EMPRESA
                                                                     AND OCTS.REVENDA = OSS.REVENDA
                                                                     AND OCTS.CONTATO = OSS.CONTATO
                                                                     AND OCTS.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO
                                                                     AND OCTS.NRO_LANCAMENTO_SOL = OSS.NRO_LANCAMENTO
                                                                     AND OCTS.SITUACAO = '9')
                         LEFT JOIN (
                      select oso.EMPRESA,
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
                      ) oso on (oso.EMPRESA = OST.EMPRESA and oso.REVENDA = OST.REVENDA and oso.CONTATO = OST.CONTATO AND oso.NRO_SOLICITACAO = 
                      OST.NRO_SOLICITACAO and OSO.NRO_LANCAMENTO_SOL = OSS.NRO_LANCAMENTO and oso.SERVICO = OSS.SERVICO)
                         WHERE OSS.EMPRESA = :Empresa 
                           AND OSS.REVENDA = :Revenda 
                           AND OSS.CONTATO = :Contato
                            {strFiltroAdicional} ";

            return strQuery;
        }

        #region BeltaroPromo

        /// <summary>
        /// Looks up the promotion record tied to the service line, loads its benefit rows, and
        /// rebuilds the item's BeltaroPromoOpcao and promotion discount from them. When no
        /// promotion record is found the item is left exactly as it was.
        /// </summary>
        void CarregaBeneficioBeltaroPromoAplicado(ManutencaoAtendimentoServicosItem itemSelecionado, IDbTransaction transaction = null)
        {
            // norvinoPromoServicoModulo supplies the SQL text, and the item itself is passed as
            // the parameter object, so the query's placeholders are filled from the item's
            // properties.
            var BeltaroPromoServicoModel = this.DbContext.Obter<DTO.Models.Oficina.NorvinoPromoServicoModel>(norvinoPromoServicoModulo.ItemSelecionadoBeltaroPromo(), itemSelecionado, transaction);
            if (BeltaroPromoServicoModel != null)
            {
                // Benefit rows are fetched by the Id of the promotion record found above.
                var BeltaroPromoSerPromocaoModel = this.DbContext.ObterLista<DTO.Models.Oficina.NorvinoPromoSerPromocaoModel>(norvinoPromoSerPromocaoModulo.PromocaoItemSelecionadoBeltaroPromo(), new { BeltaroPromoServicoModel.Id }, transaction);
                // A null list becomes empty so the loop below simply does not run.
                if (BeltaroPromoSerPromocaoModel == null) BeltaroPromoSerPromocaoModel = new List<DTO.Models.Oficina.NorvinoPromoSerPromocaoModel>();

                // Defaults used when there are no benefit rows: option -1 and no map version,
                // which yields an option with an empty benefit list.
                int opcaoSelecionada = -1;
                string mapVersion = null;
                var beneficios = new List<DTO.Models.BeltaroPromo.Motor.BeltaroPromoBeneficioItemModel>();
                // The chosen option and map version are overwritten on each pass, so the last
                // row's values are kept. Every benefit gets the quantity from the promotion
                // record, and missing percentages or amounts become zero.
                foreach (var item in BeltaroPromoSerPromocaoModel)
                {
                    // Pega opcao selecionada e mapVersion de qualquer beneficio
                    opcaoSelecionada = item.OpcaoSelecionada ?? -1;
                    mapVersion = item.MapVersion;
                    beneficios.Add(new()
                    {
                        Beneficio = item.Beneficio,
                        Mensagem = item.Mensagem,
                        Percentual = item.PerDesconto ?? 0,
                        Promocao = item.Promocao,
                        Quantidade = (decimal)BeltaroPromoServicoModel.Quantidade,
                        TipoBeneficio = item.TipoBeneficio,
                        Valor = item.ValDesconto ?? 0
                    });
                }

                // The whole option is rebuilt on each call, so any earlier BeltaroPromoOpcao on
                // the item is replaced.
                itemSelecionado.BeltaroPromoOpcao = new()
                {
                    OpcaoSelecionada = new()
                    {
                        Opcao = opcaoSelecionada,
                        IdLog = BeltaroPromoServicoModel.IdLogInclusao,
                        MapVersion = mapVersion,
                        QuantidadeSolicitada = (decimal)itemSelecionado.Quantidade,
                        ValUnitario = (decimal)itemSelecionado.ValUnitario,
                        Sequencia = BeltaroPromoServicoModel.Sequencia ?? 0,
                        Beneficios = beneficios
                    },
                    OpcaoSelecionadaAtendimento = opcaoSelecionada
                };

                // This line must run after BeltaroPromoOpcao is set, because it reads the total
                // from the option just built.
                itemSelecionado.ValDescontoBeltaroPromo = itemSelecionado.BeltaroPromoOpcao.OpcaoSelecionada.DescontoTotal;

                // Only a positive existing discount is reduced, by the promotion total or by zero
                // when that total is null. Example: ValDesconto 30 with a promotion total of 10
                // leaves 20; ValDesconto 0 stays 0.
                if (itemSelecionado.ValDesconto > 0) itemSelecionado.ValDesconto -= (itemSelecionado.ValDescontoBeltaroPromo ?? 0);
            }
        }
        #endregion

        /// <summary>
        /// Obtem o total de tempo de um atendimento, o total bruto (unitario x quantidade), o valor de desconto, o percentual de desconto e o total líquido para os servicos de um atendimento
        /// </summary>
        /// <param name="empresa">Empresa do atendimento</param>
        /// <param name="revenda">Revenda do atendimento</param>
        /// <param name="contato">Contato do antendimento</param>
        /// <returns>Um objeto com o tempo total de um atendimento, o total bruto, o valor e o percentual de desconto e seu total liquido.</returns>

        public ManutencaoAtendimentoResumoServicos ObterManutencaoAtendimentoObterResumoServicos(int empresa, int revenda, int contato)
        {
            string strQuery = @"SELECT sum(OSS.QUANTIDADE) TempoTotal,
	                           sum(OSS.QUANTIDADE * OSS.VAL_UNITARIO) TotalBruto,
	                           sum(coalesce(OSS.VAL_DESCONTO,0)) ValDesconto,
	                           max(coalesce(OSS.PER_DESCONTO,0)) PerDesconto,
	                           sum((OSS.QUANTIDADE * OSS.VAL_UNITARIO) - coalesce(OSS.VAL_DESCONTO,0)) TotalLiquido
                          FROM OFI_SERVICO_SOLICITADO OSS
                         WHERE OSS.EMPRESA = :empresa 
                           AND OSS.REVENDA = :revenda 
                           AND OSS.CONTATO = :contato  ";

            // The anonymous object's names match the lowercase placeholders in the SQL.
            var retorno = this.DbContext.Obter<ManutencaoAtendimentoResumoServicos>(strQuery, new { empresa, revenda, contato });

            return retorno;
        }

        #region Kit
        /// <summary>
        /// Lists the kits used in a solicitation with a computed kit price and a substitute price,
        /// optionally limited to one kit. Origin 20 is accepted here, while the parts and services
        /// methods below list only 16, 17, 19, 27 and 28.
        /// </summary>
        public List<ManutencaoAtendimentoKit> ObterManutencaoAtendimentoKit(int Empresa, int Revenda, long Contato, int NroSolicitacao, int CodigoOrigem, int? Kit = null, DbTransaction Transaction = null)
        {
            var query = "";
            // Parts and services lines are joined only when KIT > 0, and PEC_KIT matches either,
            // so one kit can meet many lines; the GROUP BY collapses them into one row per kit of
            // the solicitation.
            switch (CodigoOrigem)
            {
                case 16:
                case 17:
                case 19:
                case 20:
                case 27:
                case 28:
                    // PrecoKit adds a parts sum and a services sum chosen by CALCULA_PRECO. Parts
                    // use the kit's own unit values for 'A' or 'P', else current public stock
                    // prices; services use the kit's service values for 'S' or 'A', else each
                    // service's unit price, falling back to the default price policy's public
                    // price when that product is zero. PrecoSub: parts 100, services 200,
                    // percentages 10 and 5 give 300 - 30 = 270, or 300 when a percentage is null.
                    query = $@"select PKI.EMPRESA,
                                    OS.REVENDA,
                                    OS.CONTATO,
                                    OS.NRO_SOLICITACAO NroSolicitacao,
                                    PKI.KIT,
                                    PKI.MODELO_VEICULO ModeloVeiculo,
                                    PKI.KIT_FABRICA KitFabrica,
                                    PKI.DES_KIT DesKit,
                                    (Coalesce((case when PKI.CALCULA_PRECO in ('A', 'P') then
                                                   (select sum(quantidade * coalesce(VAL_UNITARIO, 0)) TOTAL_PECAS
                                                     from PEC_PECAS_KIT
                                                    where EMPRESA = PKI.EMPRESA
                                                      and KIT = PKI.KIT
                                                    group by PEC_PECAS_KIT.KIT)
                                               else
                                                  (select SUM(PK.QUANTIDADE * PIE.PRECO_PUBLICO_ATUAL) VALOR_TOTAL
                                                     from PEC_PECAS_KIT PK
                                                    inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PK.EMPRESA and PIE.ITEM_ESTOQUE = PK.ITEM_ESTOQUE)
                                                    where PK.EMPRESA = PKI.EMPRESA
                                                      and PK.KIT = PKI.KIT
                                                    group by PK.KIT)
                                               end),0) + 
                                     Coalesce((case when PKI.CALCULA_PRECO IN ('S', 'A') then
                                                  (select SUM(PKS3.UNIDADE_TEMPO * PKS3.VAL_UNITARIO) VALOR_SERVICOS
                                                     from PEC_KIT_SERVICO PKS3
                                                    where PKS3.empresa = PKI.EMPRESA
                                                      and PKS3.kit = PKI.KIT
                                                    group by PKS3.KIT)
                                               else
                                                      (SELECT SUM(OSO.VALOR_SERVICOS) from(                                                                  
														    select PKS1.EMPRESA,
														           PKS1.KIT,
														           PKS1.SERVICO,
														            case when coalesce((PKS1.UNIDADE_TEMPO * OS1.VAL_SERVICO_UNITARIO),0) > 0
														        	    then coalesce((PKS1.UNIDADE_TEMPO * OS1.VAL_SERVICO_UNITARIO),0)
														        	    else
														        	    (
														        	    select coalesce((PKS1.UNIDADE_TEMPO * PP.PRC_PUBLICO), 0) VALOR_SERVICOS
														                  from OFI_PARAMETRO PAR, OFI_POLITICA_PRECO PP
														                 where PKS1.EMPRESA      = PAR.EMPRESA
														                   and PP.EMPRESA        = PAR.EMPRESA
														                   and PP.REVENDA        = PAR.REVENDA
														                   and PP.POLITICA_PRECO = PAR.POLITICA_PADRAO
														                   and PAR.REVENDA       = OS.REVENDA
														        	    )
																    end VALOR_SERVICOS
    														    from PEC_KIT_SERVICO PKS1
    														    inner join OFI_SERVICO OS1 
    														    on OS1.EMPRESA = PKS1.EMPRESA 
    														    and OS1.SERVICO = PKS1.SERVICO 
    														    where PKS1.EMPRESA=OS1.EMPRESA and PKS1.SERVICO=OS1.SERVICO and PKS1.KIT=PKI.KIT) OSO
    														    )
                                                    end ),0)
                                         ) PrecoKit,
                                         coalesce(max(((PKI.PRECO_PECAS + PKI.PRECO_SERVICOS) - (PKI.PRECO_SERVICOS * ((PKI.PER_MONTADORA_MO + PKI.PER_REDE_MO)/100)))), (MAX(PKI.PRECO_PECAS + PKI.PRECO_SERVICOS))) PrecoSub
                                    from OFI_SOLICITACAO OS
                                    left join OFI_PECA_SOLICITADA OPS on (OPS.EMPRESA = OS.EMPRESA and OPS.REVENDA = OS.REVENDA and OPS.CONTATO = OS.CONTATO and OPS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO and OPS.KIT > 0)
                                    left join OFI_SERVICO_SOLICITADO OSS on (OSS.EMPRESA = OS.EMPRESA and OSS.REVENDA = OS.REVENDA and OSS.CONTATO = OS.CONTATO and OSS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO and OSS.KIT > 0)
                                   inner join PEC_KIT PKI on (PKI.EMPRESA = OS.EMPRESA and (PKI.KIT = OPS.KIT or  PKI.KIT = OSS.KIT))
                                   where OS.EMPRESA = :Empresa
                                     and OS.REVENDA = :Revenda
                                     and OS.CONTATO = :Contato
                                     and OS.NRO_SOLICITACAO = :NroSolicitacao
                                     {(Kit.GetValueOrDefault(0) > 0 ? $" and PKI.KIT = {Kit} " : $" and PKI.KIT > 0 ")}
                                   group by PKI.EMPRESA,
                                            OS.REVENDA,
                                            OS.CONTATO,
                                            OS.NRO_SOLICITACAO,
                                            PKI.KIT,
                                            PKI.MODELO_VEICULO,
                                            PKI.KIT_FABRICA,
                                            PKI.DES_KIT,
                                            PKI.CALCULA_PRECO ";
                    break;
                default:
                    // Any other origin stops here with BeltaroParametrosRequestInvalidos before a
                    // query runs.
                    throw new BeltaroParametrosRequestInvalidos($@"Sistema não está preparado para consulta de Kits com o código de origem informado.");
            }

            // Kit is not in the parameter object: when positive its value is written into the SQL
            // text by the interpolated filter, otherwise every kit above zero is returned.
            var lstKits = this.DbContext.ObterLista<ManutencaoAtendimentoKit>(query, new { Empresa, Revenda, Contato, NroSolicitacao }, Transaction);

            return lstKits;
        }

        /// <summary>
        /// Lists the parts of one kit in a solicitation with stock description, public price and
        /// brand name. Both lookups are inner joins, so a part whose stock item or brand has no row
        /// is left out.
        /// </summary>
        public List<ManutencaoAtendimentoKitPeca> ObterManutencaoAtendimentoKitPecas(int Empresa, int Revenda, long Contato, int NroSolicitacao, int CodigoOrigem, int Kit, DbTransaction Transaction = null)
        {
            string query;
            // Any origin outside these five throws before a query runs.
            switch (CodigoOrigem)
            {
                case 16:
                case 17:
                case 19:
                case 27:
                case 28:
                    query = @"select OS.EMPRESA,
                                  OS.REVENDA,
                                  OS.CONTATO,
                                  OS.NRO_SOLICITACAO NroSolicitacao,
                                  OPS.KIT,
                                  OPS.ITEM_ESTOQUE ItemEstoque,
                                  OPS.QUANTIDADE,
                                  OPS.VAL_UNITARIO ValUnitario,
                                  PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                  PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                  PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                                  PIE.MARCA Marca,
                                  GM.NOME_MARCA NomeMarca
                             from OFI_SOLICITACAO OS
                            inner join OFI_PECA_SOLICITADA OPS on (OPS.EMPRESA = OS.EMPRESA and OPS.REVENDA = OS.REVENDA and OPS.CONTATO = OS.CONTATO and OPS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO)
                            inner join (select EMPRESA,
                                               ITEM_ESTOQUE,
                                               DES_ITEM_ESTOQUE,
                                               ITEM_ESTOQUE_PUB,
                                               PRECO_PUBLICO_ATUAL,
                                               MARCA
                                          from PEC_ITEM_ESTOQUE
                                       ) PIE on (PIE.EMPRESA = OPS.EMPRESA and PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                            inner join (select MARCA, 
                                               NOME_MARCA 
                                          from GER_MARCA
                                       ) GM on (PIE.MARCA = GM.MARCA)
                            where OS.EMPRESA = :Empresa
                              and OS.REVENDA = :Revenda
                              and OS.CONTATO = :Contato
                              and OS.NRO_SOLICITACAO = :NroSolicitacao
                              and OPS.KIT = :Kit ";
                    break;

                default:
                    throw new BeltaroParametrosRequestInvalidos($@"Sistema não está preparado para consulta de peças do Kit com o código de origem informado.");
            }
            // Here Kit is bound as :Kit rather than written into the text, and the rows are read
            // through ObterListaScalar.
            var lstKitPecas = this.DbContext.ObterListaScalar<ManutencaoAtendimentoKitPeca>(query, new { Empresa, Revenda, Contato, NroSolicitacao, Kit }, Transaction);

            return lstKitPecas;
        }
        /// <summary>
        /// Lists the services of one kit in a solicitation, returning the requested quantity as
        /// UnidadeTempo. Although OSS is left-joined, the inner join on OFI_SERVICO and the OSS.KIT
        /// filter mean only service lines of that kit with a catalogue entry come back; DesResumida
        /// is null when the service has no labour entry.
        /// </summary>
        public List<ManutencaoAtendimentoKitServico> ObterManutencaoAtendimentoKitServicos(int Empresa, int Revenda, long Contato, int NroSolicitacao, int CodigoOrigem, int Kit, DbTransaction Transaction = null)
        {
            string query;
            // Same accepted origins as the parts method; any other code throws.
            switch (CodigoOrigem)
            {
                case 16:
                case 17:
                case 19:
                case 27:
                case 28:
                    query = @"select OS.EMPRESA,
                                   OS.REVENDA,
                                   OS.CONTATO,
                                   OS.NRO_SOLICITACAO NroSolicitacao,
                                   OSS.KIT,
                                   OSS.SERVICO,
                                   OSS.QUANTIDADE UnidadeTempo,
                                   OSS.VAL_UNITARIO ValUnitario,
                                   OSE.MODELO_SERVICO ModeloServico,
                                   OSE.MAODEOBRA,
                                   OMO.DES_RESUMIDA DesResumida
                              from OFI_SOLICITACAO OS
                              left join OFI_SERVICO_SOLICITADO OSS on (OSS.EMPRESA = OS.EMPRESA and OSS.REVENDA = OS.REVENDA and OSS.CONTATO = OS.CONTATO and OSS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO)
                             inner join (select EMPRESA,
                                                SERVICO,
                                                MODELO_SERVICO,
                                                MAODEOBRA
                                           from OFI_SERVICO
                                        ) OSE on (OSE.EMPRESA = OSS.EMPRESA and OSE.SERVICO = OSS.SERVICO)
                              left join (select EMPRESA,
                                                MAODEOBRA,
                                                DES_RESUMIDA
                                           from OFI_MAODEOBRA
                                        ) OMO on (OSE.EMPRESA = OMO.EMPRESA and OSE.MAODEOBRA = OMO.MAODEOBRA)
                             where OS.EMPRESA = :Empresa
                               and OS.REVENDA = :Revenda
                               and OS.CONTATO = :Contato
                               and OS.NRO_SOLICITACAO = :NroSolicitacao
                               and OSS.KIT = :Kit ";
                    break;

                default:
                    throw new BeltaroParametrosRequestInvalidos($@"Sistema não está preparado para consulta de serviços do Kit com o código de origem informado.");
            }
            var lstKitServicos = this.DbContext.ObterListaScalar<ManutencaoAtendimentoKitServico>(query, new { Empresa, Revenda, Contato, NroSolicitacao, Kit }, Transaction);
            return lstKitServicos;
        }

        #endregion
    }
}
