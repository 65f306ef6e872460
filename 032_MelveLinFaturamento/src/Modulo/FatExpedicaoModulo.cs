/*
 * Reads and writes the FAT_EXPEDICAO rows that mark a contact, keyed by empresa, revenda and
 * contato, as sent to expedition, and builds the query that lists those contacts' romaneios with
 * their totals. The row can also carry a counter (balcão) flag, which one method reads and another
 * sets to 'S'. The two SQL builders return statements that stop inside the WHERE clause.
 * ConsultaItensParaExpedicao picks one of them, appends AND filters, the client join, an optional
 * exclusion and finally the GROUP BY, in that order. It then runs the query through the DbContext
 * inherited from BaseModulo, which every method here shares.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Results.VEP;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Gerencial;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Data-access module for expedition rows. It keeps no state of its own beyond the DbContext
    /// held by BaseModulo.
    /// </summary>
    public class FatExpedicaoModulo : BaseModulo
    {
        public FatExpedicaoModulo() : base() { }

        /// <summary>
        /// Uses the context the caller passes in, so these statements run on that context rather
        /// than on one set up by the parameterless constructor.
        /// </summary>
        public FatExpedicaoModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// The query selects CONTATO filtered by that same CONTATO, so when a row exists the result
        /// equals item.Contato. Inserir reads a value above zero as "already exists", which only
        /// works for positive contact numbers.
        /// </summary>
        public long BuscaContatoExpedicao(FatExpedicaoModel item)
        {
            var select = @"SELECT CONTATO FROM FAT_EXPEDICAO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato";

            return DbContext.ObterScalar<long>(select, item);
        }
        /// <summary>
        /// The existence check and the INSERT are two separate statements. When verificaSeExiste is
        /// false, nothing stops a second row for the same key, unless the table itself rejects it.
        /// </summary>
        public void Inserir(FatExpedicaoModel item, bool verificaSeExiste = false)
        {
            if (verificaSeExiste && BuscaContatoExpedicao(item) > 0)
            {
                throw new BeltaroException("[Erro 2289] Itens já foram enviados para expedição.");
            }

            // Each :Name placeholder is filled from the FatExpedicaoModel property of the same
            // name, so renaming a model property breaks the binding.
            var insert = @"INSERT INTO FAT_EXPEDICAO (EMPRESA, REVENDA, CONTATO, ORIGEM, SITUACAO, TIPO_TRANSACAO, CAIXA, TIPO_OPERACAO, NRO_ORCAMENTO, TIPO_OS, TIPO_VENDA, DIMINUI_IPI_DO_TOTAL, CLIENTE_EMISSAO_NF, EXPEDICAO_BALCAO) 
                         VALUES (:Empresa, :Revenda, :Contato, :Origem, :Situacao, :TipoTransacao, :Caixa, :TipoOperacao, :NumeroOrcamento, :TipoOS, :TipoVenda, :DiminuiIPIDoTotal, :ClienteEmissaoNF, :ExpedicaoBalcao)";

            DbContext.Execute(insert, item, commit: true);
        }

        /// <summary>
        /// Returns the stored EXPEDICAO_BALCAO flag. When the scalar comes back null, for example
        /// because the column is null, the ?? makes the result 'N'. Callers can therefore treat
        /// anything other than 'S' as the normal flow.
        /// </summary>
        public char VerificaExpedicaoBalcao(int empresa, int revenda, long contato)
        {
            var select = @"SELECT EXPEDICAO_BALCAO FROM FAT_EXPEDICAO
                            WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND CONTATO = :contato";

            return DbContext.ObterScalar<char?>(select, new {empresa, revenda, contato}) ?? 'N';
        }

        /// <summary>
        /// Only updates rows that already exist for the key; it never creates one. Call Inserir
        /// first if the contact may not have an expedition row yet. Every row matching the key is
        /// set to 'S'.
        /// </summary>
        public void AtualizaUtilizaExpedicaoBalcao(int empresa, int revenda, long contato)
        {
            var update = @"UPDATE FAT_EXPEDICAO SET EXPEDICAO_BALCAO = 'S'
                            WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND CONTATO = :contato";

            DbContext.Execute(update, new { empresa, revenda, contato }, commit: true);
        }

        /// <summary>
        /// Walks from invoice items to their invoice header, then to the expedition row of the same
        /// contact and transaction type. Only contacts flagged 'S' for counter expedition are
        /// considered.
        /// </summary>
        public bool PossuiDataInicioExpedicaoBalcao(int empresa, int revenda, long contato)
        {
            var select = @"SELECT FMI.DTA_EXPEDICAO
                        FROM
	                        FAT_MOVIMENTO_ITEM FMI
                        inner join FAT_MOVIMENTO_CAPA FMC on
	                        (FMC.EMPRESA = FMI.EMPRESA
		                        and FMC.REVENDA = FMI.REVENDA
		                        and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
		                        and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
		                        and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
		                        and FMC.CONTADOR = FMI.CONTADOR)
                        INNER JOIN FAT_EXPEDICAO FE ON
	                            (FMC.EMPRESA = FE.EMPRESA
		                        AND FMC.REVENDA = FE.REVENDA
		                        AND FMC.TIPO_TRANSACAO = FE.TIPO_TRANSACAO
		                        AND FMC.CONTATO = FE.CONTATO)
                        WHERE
	                        FMI.EMPRESA = :empresa
	                        AND FMI.REVENDA = :revenda
	                        AND FE.EXPEDICAO_BALCAO = 'S'
	                        AND FE.CONTATO = :contato";

            // The join can match several items, but only one scalar is read. A null DTA_EXPEDICAO
            // in the value returned counts the same as no matching row.
            var dta = DbContext.ObterScalar<DateTime?>(select, new { empresa, revenda, contato });

            return dta != null;
        }
        /// <summary>
        /// Passing a transaction lets the delete run inside the caller's unit of work. Empresa,
        /// Revenda and Contato are bound from the identifier model by name.
        /// </summary>
        public void Deletar(IdentificadorBaseAtendimentoModel item, IDbTransaction transaction = null)
        {
            var delete = @"DELETE FROM
                                      FAT_EXPEDICAO
                                    WHERE
                                      EMPRESA = :Empresa
                                      AND REVENDA = :Revenda
                                      AND CONTATO = :Contato";

            DbContext.Execute(delete, item, transaction, true);
        }

        /// <summary>
        /// Standard query, used when counter mode is off. It mixes comma joins with ANSI joins, and
        /// fcl is only joined through the cc.cliente = fcl.cliente condition appended later. That
        /// makes the returned text unusable on its own. It also has no GROUP BY, which the caller
        /// appends after all filters.
        /// </summary>
        public string MontaSQLConsultaExpedicao()
        {
            // LiberadoExpedicao is 'S' when T1 counts at least one FAT_EXPEDICAO row for the
            // contact. T2 to T5 each aggregate a whole romaneio, so the MAX only collapses equal
            // values. For lines of 2 units at 10 and 3 at 5, Quantidade is 5 and ValorRomaneio is
            // 2*10+3*5=35. The cc.origem = 'P' test sits in the ON clause of the fda join, so
            // other origins still appear, only without a carrier.
            return @"select pr.contato Contato, 
                              cc.dta_contato DtaContato, 
                              pr.romaneio Romaneio, 
                              max(pr.dta_requisicao) DataRequisicao, 
                              fcl.nome NomeCliente, 
                              gd.nome_abrev NomeAbreviadoDepartamento, 
                              MAX(case when (T1.VALOR) > 0 then 'S' else 'N' end) LiberadoExpedicao,
                              MAX(coalesce((T2.VALOR), 0)) Quantidade,
						   	 MAX(coalesce((T3.VALOR), 0)) QtdConferida,
						  	 MAX(coalesce((T4.VALOR), 0)) ValorRomaneio,
							 MAX(coalesce((T5.VALOR), 0)) ValConferida,
                              pr.tipo Tipo, 
                              pr.direcao Direcao, 
                              ft.nome NomeTransportadora, 
                              pr.observacao Observacao, 
                              pb.tipo_transacao TipoTransacao, 
                              (case when max(pr.motivo_problema) > 0 
                                   then 'S' 
                                   else 'N' 
                              end) ExisteProblema
                         from pec_peca_balcao pb, 
                              pec_romaneio pr
                              left outer join (
	                                select
		                                romaneio,
		                                revenda,
		                                empresa,
		                                SUM(qtd_conferida * val_unitario) VALOR
	                                from
		                                pec_romaneio
	                                Group by
		                                empresa,
		                                revenda,
		                                romaneio) T5 on
	                                ( T5.empresa = pr.empresa
		                                and T5.revenda = pr.revenda
		                                and T5.romaneio = pr.romaneio)
                                left outer join (
	                                select
		                                romaneio,
		                                revenda,
		                                empresa,
		                                SUM(quantidade * val_unitario) VALOR
	                                from
		                                pec_romaneio
	                                Group by
		                                empresa,
		                                revenda,
		                                romaneio) T4 on
	                                ( T4.empresa = pr.empresa
		                                and T4.revenda = pr.revenda
		                                and T4.romaneio = pr.romaneio)
                                left outer join (
	                                select
		                                romaneio,
		                                revenda,
		                                empresa,
		                                SUM(qtd_conferida) VALOR
	                                from
		                                pec_romaneio
	                                Group by
		                                empresa,
		                                revenda,
		                                romaneio) T3 on
	                                ( T3.empresa = pr.empresa
		                                and T3.revenda = pr.revenda
		                                and T3.romaneio = pr.romaneio)
                                left outer join (
	                                select
		                                romaneio,
		                                revenda,
		                                empresa,
		                                SUM(quantidade) VALOR
	                                from
		                                pec_romaneio
	                                Group by
		                                empresa,
		                                revenda,
		                                romaneio) T2 on
	                                ( T2.empresa = pr.empresa
		                                and T2.revenda = pr.revenda
		                                and T2.romaneio = pr.romaneio),
                                                              cac_contato cc 
                                                                left outer join fat_dado_adicional fda 
                                                                             on (cc.empresa  = fda.empresa) 
                                                                            and (cc.revenda = fda.revenda) 
                                                                            and (cc.contato = fda.contato) 
                                                                            and (cc.origem  = 'P')
                                                                            left outer join (
	                                select
		                                contato,
		                                revenda,
		                                empresa,
		                                count(EMPRESA) VALOR
	                                from
		                                fat_expedicao
	                                Group by
		                                empresa,
		                                revenda,
		                                contato) T1 on
	                                ( T1.empresa = cc.empresa
		                                and T1.revenda = cc.revenda
		                                and T1.contato = cc.contato)
                                                                left outer join fat_cliente ft 
                                                                             on (fda.transportador = ft.cliente), 
                                                              fat_cliente fcl, 
                                                              ger_departamento gd 
                                                        where pr.empresa = :Empresa
                                                          and pr.revenda = :Revenda
                          and pb.empresa = pr.empresa 
                          and pb.revenda = pr.revenda 
                          and pb.atende_balcao = pr.contato 
                          and cc.empresa = pb.empresa 
                          and cc.revenda = pb.revenda 
                          and cc.contato = pb.atende_balcao 
                          and cc.situacao = 'A' 
                          and gd.empresa = cc.empresa 
                          and gd.revenda = cc.revenda 
                          and gd.departamento = cc.departamento";
        }

        /// <summary>
        /// Counter query. It starts from FAT_EXPEDICAO rows flagged 'S' with origin 'P'. Here
        /// LiberadoExpedicao is 'S' as soon as any FAT_MOVIMENTO_CAPA header exists for the
        /// contact. It also returns that header's date and invoice number. Its T1 to T4 mean
        /// quantity, checked quantity, value and checked value, which is not the same numbering as
        /// in the standard query.
        /// </summary>
        public string MontaSQLConsultaExpedicaoBalcao()
        {
            // There is no pb alias here, so appended filters may use only the aliases both queries
            // share: cc, pr, gd, ft and fcl. Filters on FMC are appended only when counter mode is
            // on. FCL is a LEFT JOIN, but the caller's cc.cliente = fcl.cliente condition drops
            // contacts without a client anyway.
            return @"
                    SELECT 
                        FE.CONTATO AS Contato,
                        CC.DTA_CONTATO AS DtaContato,
                        PR.ROMANEIO AS Romaneio,
                        MAX(PR.dta_requisicao) AS DataRequisicao, 
                        FCL.NOME AS NomeCliente, 
                        GD.nome_abrev AS NomeAbreviadoDepartamento,
                        CASE
                              WHEN FMC.NUMERO_NOTA_FISCAL IS NULL THEN 'N'
                              ELSE 'S'
                        END AS LiberadoExpedicao,
                        MAX(COALESCE(T1.VALOR, 0)) AS Quantidade,
                        MAX(COALESCE(T2.VALOR, 0)) AS QtdConferida,
                        MAX(COALESCE(T3.VALOR, 0)) AS ValorRomaneio,
                        MAX(COALESCE(T4.VALOR, 0)) AS ValConferida,
                        PR.tipo AS Tipo, 
                        PR.direcao AS Direcao, 
                        FT.nome AS NomeTransportadora, 
                        PR.observacao AS Observacao, 
                        CC.tipo_transacao AS TipoTransacao, 
                        CASE WHEN MAX(PR.motivo_problema) > 0 THEN 'S' ELSE 'N' END AS ExisteProblema,
                        FMC.DTA_DOCUMENTO DataEmissao,
                        FMC.NUMERO_NOTA_FISCAL NroNotaFiscal
                    FROM FAT_EXPEDICAO FE
                    INNER JOIN PEC_ROMANEIO PR ON FE.EMPRESA = PR.EMPRESA 
                        AND FE.REVENDA = PR.REVENDA 
                        AND FE.CONTATO = PR.CONTATO
                    INNER JOIN CAC_CONTATO CC ON PR.EMPRESA = CC.EMPRESA
                        AND PR.REVENDA = CC.REVENDA
                        AND PR.CONTATO = CC.CONTATO
                    LEFT JOIN (
                        SELECT
                            romaneio,
                            revenda,
                            empresa,
                            SUM(qtd_conferida * val_unitario) AS VALOR
                        FROM pec_romaneio
                        GROUP BY empresa, revenda, romaneio
                    ) T4 ON T4.empresa = PR.EMPRESA
                        AND T4.revenda = PR.REVENDA
                        AND T4.romaneio = PR.ROMANEIO
                    LEFT JOIN (
                        SELECT
                            romaneio,
                            revenda,
                            empresa,
                            SUM(quantidade * val_unitario) AS VALOR
                        FROM pec_romaneio
                        GROUP BY empresa, revenda, romaneio
                    ) T3 ON T3.empresa = PR.EMPRESA
                        AND T3.revenda = PR.REVENDA
                        AND T3.romaneio = PR.ROMANEIO
                    LEFT JOIN (
                        SELECT
                            romaneio,
                            revenda,
                            empresa,
                            SUM(qtd_conferida) AS VALOR
                        FROM pec_romaneio
                        GROUP BY empresa, revenda, romaneio
                    ) T2 ON T2.empresa = PR.EMPRESA
                        AND T2.revenda = PR.REVENDA
                        AND T2.romaneio = PR.ROMANEIO
                    LEFT JOIN (
                        SELECT
                            romaneio,
                            revenda,
                            empresa,
                            SUM(quantidade) AS VALOR
                        FROM pec_romaneio
                        GROUP BY empresa, revenda, romaneio
                    ) T1 ON T1.empresa = PR.EMPRESA
                        AND T1.revenda = PR.REVENDA
                        AND T1.romaneio = PR.ROMANEIO
                    LEFT JOIN FAT_MOVIMENTO_CAPA FMC ON CC.EMPRESA = FMC.EMPRESA 
	                    AND CC.REVENDA = FMC.REVENDA 
	                    AND CC.CONTATO = FMC.CONTATO
                    LEFT JOIN FAT_DADO_ADICIONAL FDA ON FMC.EMPRESA = FDA.EMPRESA
                        AND FMC.REVENDA = FDA.REVENDA
                        AND FMC.CONTATO = FDA.CONTATO
                    LEFT JOIN FAT_CLIENTE FT ON FDA.TRANSPORTADOR = FT.CLIENTE
                    LEFT JOIN FAT_CLIENTE FCL ON CC.CLIENTE = FCL.CLIENTE
                    LEFT JOIN GER_DEPARTAMENTO GD ON GD.EMPRESA = CC.EMPRESA 
                        AND GD.REVENDA = CC.REVENDA 
                        AND GD.DEPARTAMENTO = CC.DEPARTAMENTO
                    WHERE PR.EMPRESA = :Empresa
                        AND PR.REVENDA = :Revenda
                        AND FE.EXPEDICAO_BALCAO = 'S'
                        AND CC.ORIGEM = 'P'
                    ";
        }

        /// <summary>
        /// Builds the query text step by step. Every filter has to be appended before the GROUP BY
        /// added near the end, because SQL does not allow WHERE conditions after it.
        /// </summary>
        public List<ExpedicaoContatosResult> ConsultaItensParaExpedicao(ConsultaItensParaExpedicaoModel model)
        {
            // A null ExibeExpedicaoBalcao is not 'S', so it selects the standard query, matching
            // the ?? 'N' checks further down.
            var sql = model.ExibeExpedicaoBalcao == 'S' ? MontaSQLConsultaExpedicaoBalcao() : MontaSQLConsultaExpedicao();

            if (!String.IsNullOrWhiteSpace(model.Departamento))
            {
                // The department list goes into the SQL text through PreparaIn rather than as a
                // bind parameter. With no department given, only departments flagged expedicao =
                // 'S' are listed.
                sql += @"   and gd.departamento in (" + ConsultaGerencialUtils.PreparaIn(model.Departamento) + ")";
            }
            else
            {
                sql += @"   and gd.expedicao = 'S'";
            }

            if (model.CampoPesquisa != null)
            {
                // One search value is tried against the contact and the romaneio, and against the
                // invoice number in counter mode. The OR group is parenthesised so it does not
                // escape the surrounding AND conditions.
                if (model.CampoPesquisa != null)
                    sql += @" AND (cc.contato = :CampoPesquisa OR pr.romaneio = :CampoPesquisa " + (model.ExibeExpedicaoBalcao == 'S' ? @" OR FMC.NUMERO_NOTA_FISCAL = :CampoPesquisa " : "") + @") ";
            }

            if (model.NroNotaFiscal != null)
            {
                // In standard mode there is no FMC alias, so an invoice number filter is silently
                // ignored there.
                if (model.ExibeExpedicaoBalcao == 'S')
                {
                    sql += @" AND FMC.NUMERO_NOTA_FISCAL = :NroNotaFiscal ";
                }
            }

            if (model.Contato != null)
            {
                sql += @"   and cc.contato = :Contato";
            }

            if (model.ContatoPeriodoInicio != null)
            {
                // Period bounds are cut to midnight by .Date in the parameters below. The start is
                // inclusive and the end exclusive, so an end value at 15:00 on some day excludes
                // that whole day.
                sql += @"   and cc.dta_contato >= :ContatoPeriodoInicio ";
            }
            if (model.ContatoPeriodoFim != null)
            {
                sql += @"   and cc.dta_contato < :ContatoPeriodoFim ";
            }

            if (model.Romaneio != null)
            {
                sql += @"   and pr.romaneio = :Romaneio";
            }

            if (model.RomaneioPeriodoInicio != null)
            {
                sql += @"   and pr.dta_requisicao >= :RomaneioPeriodoInicio ";
            }
            if (model.RomaneioPeriodoFim != null)
            {
                sql += @"   and pr.dta_requisicao < :RomaneioPeriodoFim ";
            }

            // The model's own property is overwritten with the % wrapping, so the caller sees the
            // changed value afterwards. Calling the method again with the same model wraps it a
            // second time.
            if (model.Transportadora != null)
            {
                // ft is the carrier alias in both the standard and the counter query.
                model.Transportadora = "%" + model.Transportadora + "%";
                sql += @"   and ft.nome like :Transportadora";
            }

            if (!String.IsNullOrEmpty(model.TipoTransacao))
            {
                // The transaction types are built into the SQL text by RetornaFiltroStringParaIn,
                // splitting on commas.
                sql += @"   and CC.tipo_transacao in (" + CNPUtils.RetornaFiltroStringParaIn(model.TipoTransacao, ',') + ")";
            }

            // Always appended. In the standard query this is the only condition tying fcl to the
            // contact; without it every client would be cross-joined.
            sql += @"   and cc.cliente = fcl.cliente ";

            // In standard mode, contacts with origin 'P' that already have a fat_frente_caixa row
            // are left out. Counter mode skips this exclusion.
            if ((model.ExibeExpedicaoBalcao ?? 'N') == 'N')
            {
                sql += @" and not exists (select contato 
                             from fat_frente_caixa 
                            where empresa = cc.empresa 
                              and revenda = cc.revenda 
                              and contato = cc.contato 
                              and origem = 'P') ";
            }

            // With the separation process on, only romaneios that have a separating user and a
            // delivery-to-expedition date are listed.
            if (model.UtilizaProcessoSeparacao)
            {
                sql += @"  and pr.usuario_separacao is not null 
                            and pr.dta_entrega_expedicao is not null ";
            }

            if ((model.ExibeExpedicaoBalcao ?? 'N') == 'N')
            {
                // The GROUP BY lists every column that is selected without an aggregate, including
                // pb.tipo_transacao, which exists only in the standard query.
                sql += @" group by pr.contato, 
                           cc.dta_contato, 
                           pr.romaneio, 
                           fcl.nome, 
                           gd.nome_abrev, 
                           pr.tipo, 
                           pr.direcao, 
                           ft.nome, 
                           pr.observacao, 
                           pb.tipo_transacao 
                      order by pr.contato, pr.romaneio ";
            }
            else
            {
                // The FMC columns must be grouped here because the counter query selects them
                // without an aggregate. Any new plain column added to that SELECT has to be added
                // here too.
                sql += @" GROUP BY 
                        FE.CONTATO, 
                        CC.DTA_CONTATO, 
                        PR.ROMANEIO,
                        FCL.NOME,
                        GD.nome_abrev,
                        FMC.STATUS,
                        PR.tipo,
                        PR.direcao,
                        FT.nome,
                        PR.observacao,
                        CC.tipo_transacao,
                        FMC.DTA_DOCUMENTO,
                        FMC.NUMERO_NOTA_FISCAL ";
            }

            // Empresa and Revenda are always bound. The other values are passed even when their
            // condition was not appended.
            var contatos = DbContext.ObterLista<ExpedicaoContatosResult>(sql, new
            {
                model.Empresa,
                model.Revenda,
                model.Contato,
                model.Romaneio,
                RomaneioPeriodoInicio = model.RomaneioPeriodoInicio?.Date,
                RomaneioPeriodoFim = model.RomaneioPeriodoFim?.Date,
                model.Transportadora,
                ContatoPeriodoInicio = model.ContatoPeriodoInicio?.Date,
                ContatoPeriodoFim = model.ContatoPeriodoFim?.Date,
                model.CampoPesquisa,
                model.NroNotaFiscal
            },
            buffered: true);

            // The release filter is applied in memory after the whole list has been read. Picking
            // one group this way keeps the same rows as a Where on LiberadoExpedicao.
            var grupos = contatos.GroupBy(x => x.LiberadoExpedicao);

            switch (model.LiberadoExpedicao)
            {
                case 'S':
                    return grupos
                        .Where(g => g.Key == 'S')
                        .SelectMany(g => g)
                        .ToList();
                        
                case 'N':
                    return grupos
                        .Where(g => g.Key == 'N')
                        .SelectMany(g => g)
                        .ToList();
            }
            // A LiberadoExpedicao filter other than 'S' or 'N', for example empty, returns every
            // row fetched.
            return contatos;
        }
    }
}
