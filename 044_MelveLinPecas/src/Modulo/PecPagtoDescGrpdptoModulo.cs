/*
 * Keeps per-payment-condition maximum discount percentages for each department, brand and part
 * group, and uses them to block counter-sale and service-order items whose discount goes over the
 * limit. The maintenance methods read and write PEC_PAGTO_DESCGRPDPTO rows keyed by Empresa,
 * Revenda, Departamento, Marca, Grupo and Condicao.
 * BloquearVendaPercentualDescontoCondicaoPagamento is the checking entry point: for counter sales
 * it clears earlier blocks, then marks offending items with SOLICITACAO 5; for service orders it
 * only reports them. AprovaItemAtendimento later decides whether a user may release those code-5
 * items, and otherwise writes an internal message to that user's manager. Every check does nothing
 * unless the PEC_PARAMETRO flag is 'S'.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Results.Pecas;
using MelveLin.DTO.Models.Pecas;
using System;
using MelveLin.Geral.Modulos;
using MelveLin.Geral;
using MelveLin.DTO.Models.Oficina.NfRemessaCampo;

namespace MelveLin.Pecas.Modulo {
    /// <summary>
    /// All database access goes through the inherited DbContext. Queries use ':' named parameters,
    /// bound from the properties of the object or anonymous type passed alongside. The picker query
    /// in the first method is the exception: it puts its values straight into the SQL text.
    /// </summary>
    public class PecPagtoDescGrpdptoModulo : BaseModulo {
        /// <summary>
        /// Busca uma Condição de Pagamento da Peça, ainda não relacionado com Grupo e Departamento
        /// </summary>
        public SelRegistro SelRegistroCondicaoPagamento(PecRefDescontoGrupoDepartamentoModel Dados, bool MultiplaEscolha, int? Condicao) {

            // Interpolation turns a null Marca into an empty string. Each single quote is doubled
            // so the value can sit inside the quoted literal below; for example A'B becomes A''B.
            var marca = $"{Dados.Marca}".Replace("'", "''");

            // Lists the company's conditions that are not yet linked to this department, brand and
            // group. A condition picked from here therefore does not repeat an existing row for
            // the combination.
            var sql = $@"select PAG.CONDICAO , PAG.DES_CONDICAO 
                                    from FAT_CONDICAO_PAGAMENTO PAG
                                       where PAG.EMPRESA = {Dados.Empresa}
                                            and PAG.CONDICAO not in (select CONDICAO
                                    from PEC_PAGTO_DESCGRPDPTO
                                        where EMPRESA = {Dados.Empresa}
                                            and REVENDA = {Dados.Revenda}
                                            and DEPARTAMENTO = {Dados.Departamento}
                                            and MARCA = '{marca}'
                                            and GRUPO = {Dados.Grupo}) ";

            // When a row is being edited, its current condition is already linked, so the subquery
            // above excludes it. The union adds it back so it can still be chosen. Because union
            // removes duplicate rows, it also appears only once.
            if (Condicao != null) {
                sql += $@"union
                                select CONDICAO , DES_CONDICAO 
                                    from FAT_CONDICAO_PAGAMENTO
                                        where EMPRESA = {Dados.Empresa} and CONDICAO = {Condicao}";
            }

            // The key is built from both columns. With multiple choice, the ',' record separator
            // is the same character that the insert and update methods use to split Condicao into
            // separate rows.
            SelRegistro sel = new SelRegistro {
                fCampoChave = "Condição;Descrição",
                fCaption = "Condição de Pagamento",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fChaveTipoString = true,
                Colunas = new string[] { "Condição", "Descrição" },
                fMultiplaEscolha = MultiplaEscolha,
                fCommandText = sql,
                fIndice = 0
            };
            // The query runs here, and the filled picker object is returned to the caller.
            sel.execute();

            return sel;
        }

        /// <summary>
        /// Lists the configured references for one company and store, each with its
        /// payment-condition discounts attached. The inner joins drop any reference whose group or
        /// department is missing from PEC_GRUPO or GER_DEPARTAMENTO. An empty first result returns
        /// an empty list and runs no further queries.
        /// </summary>
        public List<GrupoPecaDepartamentoResult> GetGrupoPecaDepartamento(int Empresa, int Revenda) {

            string sql = @"select REF.EMPRESA AS Empresa,
                            REF.REVENDA AS Revenda,
                            REF.MARCA AS Marca,
                            REF.GRUPO AS Grupo,
                            GRP.DES_GRUPO AS DesGrupo,
                            REF.DEPARTAMENTO AS Departamento,
                            DEP.NOME AS Nome
                            from PEC_REF_DESCGRPDPTO REF
                            inner join PEC_GRUPO GRP on (GRP.MARCA = REF.MARCA and
                                                    GRP.GRUPO = REF.GRUPO)
                            inner join GER_DEPARTAMENTO DEP on (DEP.EMPRESA = REF.EMPRESA and
                                                            DEP.REVENDA = REF.REVENDA and
                                                            DEP.DEPARTAMENTO = REF.DEPARTAMENTO)
                            where REF.Empresa = :Empresa and REF.Revenda = :Revenda";

            List<GrupoPecaDepartamentoResult> GruDepList = DbContext.ObterLista<GrupoPecaDepartamentoResult>(sql, new { Empresa, Revenda });

            foreach (var item in GruDepList) {

                // Runs once for each reference row. The row itself is the parameter object, so
                // :Departamento, :Marca and :Grupo come from that reference's own properties.
                sql = @"SELECT COND.CONDICAO AS Condicao, PAG.DES_CONDICAO as DesCondicao, COND.PCT_DESCONTO as PctDesconto
                         FROM PEC_PAGTO_DESCGRPDPTO COND
                         INNER JOIN FAT_CONDICAO_PAGAMENTO PAG ON (COND.EMPRESA = PAG.EMPRESA AND COND.CONDICAO = PAG.CONDICAO)
                        WHERE COND.EMPRESA = :Empresa AND COND.REVENDA = :Revenda AND 
                        COND.DEPARTAMENTO = :Departamento AND COND.MARCA = :Marca AND COND.GRUPO = :Grupo";

                // Only conditions that also exist in FAT_CONDICAO_PAGAMENTO for the same company
                // are listed, because of the inner join.
                item.DescontoPagamento = DbContext.ObterLista<DescontoPagamento>(sql, item);
            }

            return GruDepList;

        }

        /// <summary>
        /// Filters only by the five combination columns. Any Condicao or PctDesconto set on the
        /// argument is ignored, so all condition rows of the combination are returned.
        /// </summary>
        public List<PecPagtoDescontoGrupoDepartamentoModel> GetPagtoDescontoCondicaoDepartamento(PecPagtoDescontoGrupoDepartamentoModel PagDesconto) {

            string sql = @"SELECT EMPRESA AS Empresa, 
                                   REVENDA AS Revenda,
                                   DEPARTAMENTO AS Departamento,
                                   MARCA AS Marca,
                                   GRUPO AS Grupo,
                                   CONDICAO AS Condicao,
                                   PCT_DESCONTO AS PctDesconto
                            FROM PEC_PAGTO_DESCGRPDPTO
                            WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda AND DEPARTAMENTO = :Departamento AND MARCA = :Marca AND GRUPO = :Grupo";

            return DbContext.ObterLista<PecPagtoDescontoGrupoDepartamentoModel>(sql, PagDesconto);

        }

        /// <summary>
        /// Inserts one row per comma-separated condition, and every row gets the same PctDesconto.
        /// For example, Condicao "3,7" with 10 inserts (…,3,10) and (…,7,10).
        /// </summary>
        public void InsertPagtoDescontoCondicaoDepartamento(PecPagtoDescontoGrupoDepartamentoModel Dados) {

            var sql = @"INSERT INTO PEC_PAGTO_DESCGRPDPTO 
                            (EMPRESA , REVENDA, DEPARTAMENTO , MARCA, GRUPO, CONDICAO, PCT_DESCONTO) 
                            VALUES
                            (:Empresa , :Revenda, :Departamento, :Marca, :Grupo, :Condicao, :PctDesconto)";
            
            var Condicoes = Dados.Condicao.Split(",");
            
            foreach (var item in Condicoes) {
                // Overwrites the caller's object, which is bound as the parameter set; after the
                // loop Dados.Condicao holds only the last piece. A duplicate key or a non-numeric
                // piece fails at that piece's Execute, and earlier pieces have already been
                // inserted.
                Dados.Condicao = item;
                DbContext.Execute(sql, Dados);
            }
            
        }

        /// <summary>
        /// Does nothing when neither the condition nor the percentage changed. Otherwise the old
        /// condition and old percentage select the row to rewrite, so the caller must send both
        /// *Antigo values as they are stored.
        /// </summary>
        public void AlteraPagtoDescontoCondicaoPagamento(PecPagtoDescontoGrupoDepartamentoModel Dados) {

            if (Dados.Condicao != Dados.CondicaoAntigo || Dados.PctDesconto != Dados.PctDescontoAntigo) {

                // If PCT_DESCONTO in the database differs from PctDescontoAntigo, no row matches
                // and the update changes nothing, with no error.
                string sql = @"UPDATE PEC_PAGTO_DESCGRPDPTO
                           SET   CONDICAO = :Condicao,
                                 PCT_DESCONTO = :PctDesconto
                            WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
	                            AND MARCA = :Marca
	                            AND GRUPO = :Grupo
	                            AND DEPARTAMENTO = :Departamento
                                AND CONDICAO = :CondicaoAntigo
                                AND PCT_DESCONTO = :PctDescontoAntigo";
                
                // Same split-and-mutate pattern as the insert: Dados.Condicao is replaced by each
                // piece before it is bound.
                var Condicoes = Dados.Condicao.Split(",");
                
                foreach (var item in Condicoes) {
                    Dados.Condicao = item;
                    DbContext.Execute(sql, Dados);
                }
            }
        }
        /// <summary>
        /// Matches the full key plus the percentage. A Filtro whose PctDesconto differs from the
        /// stored value deletes nothing.
        /// </summary>
        public void DeletePagtoGrupoDepartamentoDesconto(PecPagtoDescontoGrupoDepartamentoModel Filtro) {

            var sql = @"DELETE FROM PEC_PAGTO_DESCGRPDPTO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda
                            AND DEPARTAMENTO = :Departamento AND MARCA = :Marca AND GRUPO = :Grupo AND CONDICAO = :Condicao
                            AND PCT_DESCONTO = :PctDesconto";

            DbContext.Execute(sql, Filtro);
        }

        /// <summary>
        /// Returns a model that is not blocked when the parameter flag is off, or when the
        /// operation code is neither P nor O.
        /// </summary>
        public RetornoBloqueioAtendimentoModel BloquearVendaPercentualDescontoCondicaoPagamento(DadosAtendimentoModel atendimento) {

            var bloqueio = new RetornoBloqueioAtendimentoModel();

            if (!UsaPercentualDescontoCondicaoGrupoDepartamento(atendimento.Empresa, atendimento.Revenda))
                return bloqueio;

            // Upper-casing lets a lowercase operation code pick the same branch.
            switch (Char.ToUpper(atendimento.TipoOperacao)) {

                case 'P':

                    // Clears every earlier code-5 block on the contact before checking again. This
                    // is required: the second search only returns items whose block columns are
                    // null, and the block update only lowers a stored limit. Without this step, an
                    // item whose discount or condition has changed would keep its old block.
                    this.DesbloqueiaItensBalcaoPercentualDescontoCondicao(atendimento);

                    // First pass: discounted items paid with a condition that has no configured
                    // limit, or a limit of 0, for their department, brand and group. Each is
                    // blocked with a limit of 0.
                    var itens = this.BuscaItensNaoAutorizadosBalcaoPercentualDescontoCondicao(atendimento, true);

                    foreach (var item in itens)
                        this.BloqueiaItemBalcaoPercentualDescontoCondicao(item);

                    // Saved before itens is reused, so the result of the first pass still counts
                    // in the final flag.
                    var bloqueadoSemReferencia = itens.Count > 0;

                    // Second pass: items over a positive limit that the first pass did not block.
                    // The rows come highest limit first. An item paid with several conditions
                    // appears once per condition, and the block update keeps the lowest limit. For
                    // example, an item at 20% with limits 15 and 10 ends blocked at 10.
                    itens = this.BuscaItensNaoAutorizadosBalcaoPercentualDescontoCondicao(atendimento, false);

                    foreach (var item in itens)
                        this.BloqueiaItemBalcaoPercentualDescontoCondicao(item);

                    // On the counter-sale path only the blocked flag is filled in; Observacao and
                    // ItensBloqueados stay empty.
                    bloqueio.AtendimentoBloqueado = bloqueadoSemReferencia || itens.Count > 0;

                    return bloqueio;

                case 'O':

                    // Service orders are only reported here; no row is updated.
                    var itensOs = this.BuscaItensOrdemServicoPercentualDescontoBloqueado(atendimento);

                    bloqueio.AtendimentoBloqueado = itensOs.Count > 0;
                    // Observacao is filled in even when no item is blocked, so callers should test
                    // AtendimentoBloqueado rather than this text.
                    bloqueio.Observacao = "Itens com percentual de desconto superior ao permitido nas condições de pagamento selecionadas.";

                    if (itensOs.Count > 0) {
                        // Builds one line per offending item, with a newline before every line
                        // except the first. IsNullOrEmpty covers the initial empty value. For
                        // example: "Cód: X Desc: 25% - Cond Pagto: Y Desc Max: 20%".
                        foreach (var item in itensOs)
                            bloqueio.ItensBloqueados += (string.IsNullOrEmpty(bloqueio.ItensBloqueados) ? "" : Environment.NewLine) + $"Cód: {item.CodigoItem} {item.DescricaoItem} Desc: {item.PctDescontoPeca}% - Cond Pagto: {item.NomeCondicao} Desc Max: {item.PctDescontoCondicao}%";
                    }

                    return bloqueio;
            }

            return bloqueio;
        }

        /// <summary>
        /// Only an exact uppercase 'S' turns the feature on. A null column value becomes 'N'
        /// through coalesce, so it reads as off.
        /// </summary>
        public bool UsaPercentualDescontoCondicaoGrupoDepartamento(int Empresa, int Revenda) {

            var sql = @"select coalesce(UTILIZA_PERDDESCCOND_GRPDEPTO, 'N')
                             from PEC_PARAMETRO 
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda";

            return DbContext.ObterScalar<Char>(sql, new { Empresa, Revenda }) == 'S';
        }

        /// <summary>
        /// Returns true when the feature is off, or when the user may release every matching
        /// blocked item. Otherwise it messages the manager and returns false. ItemEstoque 0 checks
        /// every code-5 item on the contact; a positive value checks only the line given by
        /// ItemEstoque and Ordem.
        /// </summary>
        public bool AprovaItemAtendimento(int Empresa, int Revenda, long Contato, int Usuario, int ItemEstoque = 0, int Ordem = 0) {

            if (!UsaPercentualDescontoCondicaoGrupoDepartamento(Empresa, Revenda))
                return true;

            // Selects code-5 items whose discount is greater than the blocked limit plus the
            // user's PCTDESCPLUS_PERMITIDO. For example, with limit 10 and plus 5, an item at 18%
            // is returned (18 > 15) and one at 14% is not. The one-row user subquery is
            // cross-joined, so every row carries the same user columns.
            var sql = @"select B.EMPRESA Empresa,
                                  B.REVENDA Revenda,
                                  B.ATENDE_BALCAO Contato,
                                  B.ITEM_ESTOQUE ItemEstoque,
			                      B.ORDEM Ordem,
			                      I.ITEM_ESTOQUE_PUB CodigoItem,
			                      I.DES_ITEM_ESTOQUE DescricaoItem,
			                      coalesce(B.PER_DESCONTO, 0) PercentualDescontoItemAtendimento,
                                  U.USUARIO UsuarioAprovador,
                                  U.NOME NomeUsuarioAprovador,

                                  B.COND_BLOQUEIO_DESC CondicaoBloqueio,
			                      P.DES_CONDICAO DescricaoCondicaoBloqueio,
                                  coalesce(B.PERDESC_COND_BLOQUEADO, 0) PercentualBloqueado,

                                  coalesce(U.PCTDESCPLUS_PERMITIDO, 0) PercentualPlusGerenteDiretor,
			 
			                      coalesce(U.GERENTE, 0) GerenteUsuario,
			                      (select NOME from GER_USUARIO where USUARIO = U.GERENTE) NomeGerenteUsuario
                             from PEC_PECA_BALCAO B
                            inner join PEC_ITEM_ESTOQUE I on (I.ITEM_ESTOQUE = B.ITEM_ESTOQUE)
                            inner join FAT_CONDICAO_PAGAMENTO P on (P.CONDICAO = B.COND_BLOQUEIO_DESC),
                                       (select USUARIO,
                                               NOME,
                                               coalesce(PCTDESC_PERMITIDO, 0) PCTDESC_PERMITIDO,
                                               coalesce(PCTDESCPLUS_PERMITIDO, 0) PCTDESCPLUS_PERMITIDO,
					                           GERENTE
                                          from GER_USUARIO
                                         where USUARIO = :Usuario) U
                            where B.EMPRESA = :Empresa
                              and B.REVENDA = :Revenda
                              and B.ATENDE_BALCAO = :Contato
                              and B.SOLICITACAO = 5
                              and B.PER_DESCONTO > (coalesce(B.PERDESC_COND_BLOQUEADO,0) + coalesce(U.PCTDESCPLUS_PERMITIDO,0))";

            // Both columns are added together, because the same stock item can appear on several
            // lines of one contact. Ordem tells those lines apart.
            if (ItemEstoque > 0) {
                
                sql += @"     and B.ITEM_ESTOQUE = :ItemEstoque
                              and B.ORDEM = :Ordem";
            }
            
            // ItemEstoque and Ordem are always passed; the query uses them only when the extra
            // filter above was added.
            var itensBloqueados = DbContext.ObterLista<ItemBloqueadoAprovacaoBalcaoModel>(sql, new { Empresa, Revenda, Contato, Usuario, ItemEstoque, Ordem });
            
            if (itensBloqueados.Count > 0) {
                
                var quebraLinha = Environment.NewLine;
                
                var assunto = $"Balcão [{Contato}] Desconto X Condição Pgto";

                // The approver's name is taken from the first row, which is enough because the
                // cross join gives every row the same user columns.
                var msg = $"{itensBloqueados[0].NomeUsuarioAprovador.Trim()} Solicita Aprovação de Desconto X Condição de Pagamento no Atendimento Balcão Nro Contato: [{Contato}]{quebraLinha}{quebraLinha}";

                // Each item lists its discount and the blocked condition and limit, then the most
                // this user may approve, which is the limit plus the extra allowance; for example
                // 10 + 5 prints 15%.
                foreach (var item in itensBloqueados)
                    msg += $"-----------------{quebraLinha}{item.CodigoItem.Trim()} - {item.DescricaoItem.Trim()}{quebraLinha}Desconto: {item.PercentualDescontoItemAtendimento}%{quebraLinha}{quebraLinha}" +
                           $"Condição de bloqueio: {item.CondicaoBloqueio} - {item.DescricaoCondicaoBloqueio.Trim()}{quebraLinha}Máx Desconto permitido: {item.PercentualBloqueado}%{quebraLinha}{quebraLinha}" +
                           $"Desconto máximo que [{item.NomeUsuarioAprovador.Trim()}] pode aprovar: {item.PercentualBloqueado + item.PercentualPlusGerenteDiretor}%{quebraLinha}";

                // Text longer than 4000 characters is cut down to its first 3999 characters.
                if (msg.Length > 4000)
                    msg = msg.Substring(0, 3999);

                // Sent from the requesting user to the manager in that user's GERENTE column.
                // Through coalesce, a user with no manager gives recipient 0.
                GerMensagemCorreioInterno.GravaMensagem(Usuario, itensBloqueados[0].GerenteUsuario, assunto, msg);

                // Returning false tells the caller that the items stay blocked until someone with
                // a larger allowance approves them.
                return false;

            }

            return true;
        }

        /// <summary>
        /// The argument supplies Empresa, Revenda and Contato. The department comes from the
        /// attendance, or from the salesperson when the attendance has none. The conditions come
        /// from the contact's OFI_FORMA_PAGAMENTO rows with origin 'P'. The left join keeps items
        /// that have no configured limit, reporting 0 for them. One row is returned per item per
        /// payment condition, and only items with a discount above 0 are included.
        /// </summary>
        public List<ItemAtendimentoModel> BuscaItensNaoAutorizadosBalcaoPercentualDescontoCondicao(DadosAtendimentoModel atendimento, bool filtrarCondicoesSemReferencia = false) {

            var sql = @"select PPB.EMPRESA Empresa,
                                  PPB.REVENDA Revenda,
                                  PPB.ATENDE_BALCAO Contato,
                                  PPB.ITEM_ESTOQUE ItemEstoque,
                                  PPB.ORDEM Ordem,
                                  COND.CONDICAO CondicaoBloqueioDesconto,                                  
                                  COALESCE(REFERENCIA.PCT_DESCONTO, 0) PercentualDescontoCondicaoBloqueado                           
                             from PEC_PECA_BALCAO PPB
                            inner join PEC_ITEM_ESTOQUE PIE on (PPB.EMPRESA = PIE.EMPRESA and
                                                                PPB.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                            inner join OFI_ATENDIMENTO ATE on (PPB.EMPRESA = ATE.EMPRESA and
                                                               PPB.REVENDA = ATE.REVENDA and
                                                               PPB.ATENDE_BALCAO = ATE.CONTATO)
                            inner join FAT_VENDEDOR VEN on (VEN.EMPRESA = ATE.EMPRESA and
                                                            VEN.REVENDA = ATE.REVENDA and
                                                            VEN.VENDEDOR = ATE.VENDEDOR)
                            inner join OFI_FORMA_PAGAMENTO OFP on (OFP.EMPRESA = PPB.EMPRESA and
                                                                   OFP.REVENDA = PPB.REVENDA and
                                                                   OFP.CONTATO = PPB.ATENDE_BALCAO and
                                                                   OFP.ORIGEM = 'P')
                            inner join FAT_CONDICAO_PAGAMENTO COND on (COND.EMPRESA = OFP.EMPRESA and
                                                                       COND.CONDICAO = OFP.CONDICAO)
                             left join (select PAG.EMPRESA, PAG.REVENDA, PAG.DEPARTAMENTO, PAG.MARCA, PAG.GRUPO, PAG.CONDICAO, PAG.PCT_DESCONTO
                                          from PEC_REF_DESCGRPDPTO REF
                                         inner join PEC_PAGTO_DESCGRPDPTO PAG on (REF.EMPRESA = PAG.EMPRESA and
                                                                                  REF.REVENDA = PAG.REVENDA and
                                                                                  REF.MARCA = PAG.MARCA and 
                                                                                  REF.GRUPO = PAG.GRUPO and
                                                                                  REF.DEPARTAMENTO = PAG.DEPARTAMENTO)) REFERENCIA on (REFERENCIA.EMPRESA = PPB.EMPRESA and
                                                                                                                                       REFERENCIA.REVENDA = PPB.REVENDA and
                                                                                                                                       REFERENCIA.DEPARTAMENTO = COALESCE(ATE.DEPARTAMENTO, VEN.DEPARTAMENTO) and
                                                                                                                                       REFERENCIA.MARCA =  PIE.MARCA and
                                                                                                                                       REFERENCIA.GRUPO = PIE.GRUPO and
                                                                                                                                       REFERENCIA.CONDICAO = COND.CONDICAO)
                            where PPB.EMPRESA = :Empresa
                              and PPB.REVENDA = :Revenda
                              and PPB.ATENDE_BALCAO = :Contato
                              and PPB.PER_DESCONTO > 0";

            // True selects items whose condition has no limit or a limit of 0. Any discount on
            // those items counts as not allowed.
            if (filtrarCondicoesSemReferencia) {
                sql += @"      and COALESCE(REFERENCIA.PCT_DESCONTO, 0) = 0";
            }
            else {
                // False selects items over a positive limit that are not yet blocked. The
                // descending order, together with the block update's guard, leaves each item
                // holding its lowest exceeded limit.
                sql += $@"     and COALESCE(REFERENCIA.PCT_DESCONTO, 0) > 0
                              and PPB.PER_DESCONTO > COALESCE(REFERENCIA.PCT_DESCONTO, 0)
                              and PPB.COND_BLOQUEIO_DESC is null
                              and PPB.PERDESC_COND_BLOQUEADO is null
                            order by COALESCE(REFERENCIA.PCT_DESCONTO, 0) desc";
            }

            return DbContext.ObterLista<ItemAtendimentoModel>(sql, atendimento);
        }

        /// <summary>
        /// Sets code 5, clears AUTORIZADO and records the blocking condition and limit. The guard
        /// writes only when nothing is stored (0 or null) or when the stored limit is larger. For
        /// example, calls with 15, then 10, then 12 leave 10 stored, because 10 &gt; 12 is false.
        /// </summary>
        public void BloqueiaItemBalcaoPercentualDescontoCondicao(ItemAtendimentoModel item) {

            DbContext.Execute(@"update PEC_PECA_BALCAO
                                   set SOLICITACAO = 5,
                                       AUTORIZADO = NULL,
                                       COND_BLOQUEIO_DESC = :CondicaoBloqueioDesconto,
                                       PERDESC_COND_BLOQUEADO = :PercentualDescontoCondicaoBloqueado 
                                 where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and ATENDE_BALCAO = :Contato
                                   and ITEM_ESTOQUE = :ItemEstoque
                                   and ORDEM = :Ordem
                                   and (coalesce(PERDESC_COND_BLOQUEADO, 0) > :PercentualDescontoCondicaoBloqueado or 
                                        coalesce(PERDESC_COND_BLOQUEADO, 0) = 0)", item);
        }

        /// <summary>
        /// Resets every code-5 line of the contact: SOLICITACAO back to null, AUTORIZADO to an
        /// empty string, and the condition and limit columns to null. Unlike the check above, this
        /// compares TipoOperacao with 'P' exactly, without upper-casing.
        /// </summary>
        public void DesbloqueiaItensBalcaoPercentualDescontoCondicao(DadosAtendimentoModel atendimento) {

            if (this.UsaPercentualDescontoCondicaoGrupoDepartamento(atendimento.Empresa, atendimento.Revenda) && atendimento.TipoOperacao == 'P') {
                DbContext.Execute(@"update PEC_PECA_BALCAO
                                       set SOLICITACAO = NULL,
                                           AUTORIZADO = '',
                                           COND_BLOQUEIO_DESC = NULL,
                                           PERDESC_COND_BLOQUEADO = NULL
                                     where EMPRESA = :Empresa
                                       and REVENDA = :Revenda
                                       and ATENDE_BALCAO = :Contato
                                       and SOLICITACAO = 5", atendimento);

            }
        }

        /// <summary>
        /// The FuncoesGerais result for the company and store chooses which solicitations are
        /// checked. When true, the check uses the solicitation numbers in
        /// ListSolicitacoesFechamento and takes the payment service type from TipoServicoOSNroSol.
        /// When false, it uses every solicitation of TipoServicoOS and that solicitation's own
        /// service type.
        /// </summary>
        public List<ItemDescontoBloqueadoOficinaModel> BuscaItensOrdemServicoPercentualDescontoBloqueado(DadosAtendimentoModel ordemServico) {

            var bloqueioSemEncerrar = new FuncoesGerais().EncerrarOsPorSolicitacaoScania(ordemServico.Empresa, ordemServico.Revenda);

            // The inner query merges an item's part lines per order, service type and solicitation
            // type, summing the quantity and keeping the highest discount. It skips lines in
            // situation 'B' and groups whose quantity nets to zero. Results are then matched to
            // the configured limits for the item's department, brand and group, and kept only when
            // the order has an origin 'G' payment with that condition and the highest discount is
            // above the limit. For example, lines at 10% and 25% against a limit of 20 give 25 >
            // 20, so the item is reported.
            var sql = $@"select PECAOS_ENC.EMPRESA,
                           PECAOS_ENC.REVENDA,
                           PECAOS_ENC.CONTATO,
                           PECAOS_ENC.ITEM_ESTOQUE ITEMESTOQUE,
                           PECAOS_ENC.ITEM_ESTOQUE_PUB CODIGOITEM,
                           PECAOS_ENC.DES_ITEM_ESTOQUE DESCRICAOITEM,
                           PECAOS_ENC.DEPARTAMENTO,
                           PECAOS_ENC.MARCA,
                           PECAOS_ENC.GRUPO,
                           PECAOS_ENC.PER_DESCONTO PCTDESCONTOPECA,
                           PAG.CONDICAO,
                           COND.DES_CONDICAO NOMECONDICAO,
                           PAG.PCT_DESCONTO PCTDESCONTOCONDICAO
                      from PEC_REF_DESCGRPDPTO REF
                     inner join PEC_PAGTO_DESCGRPDPTO PAG on (REF.EMPRESA = PAG.EMPRESA and
                                                              REF.REVENDA = PAG.REVENDA and
                                                              REF.MARCA = PAG.MARCA and
                                                              REF.GRUPO = PAG.GRUPO and
                                                              REF.DEPARTAMENTO = PAG.DEPARTAMENTO)
                     inner join (select PECAOS.EMPRESA,
                                        PECAOS.REVENDA,
                                        PECAOS.CONTATO,
                                        PECAOS.NRO_OS,
                                        PECAOS.ITEM_ESTOQUE,
                                        PECA.ITEM_ESTOQUE_PUB,
                                        PECA.DES_ITEM_ESTOQUE,
                                        PECA.MARCA,
                                        PECA.GRUPO,
                                        coalesce(ATE.DEPARTAMENTO, VEN.DEPARTAMENTO) DEPARTAMENTO,
                                        PECAOS.TIPO_SERVICO,
                                        SOL.TIPO_SERVICO_OS,
                                        sum(PECAOS.QUANTIDADE) QUANTIDADE,
                                        max(PECAOS.PER_DESCONTO) PER_DESCONTO
                                   from OFI_PECA_OS PECAOS
                                  inner join OFI_TIPO_SERVICO TP on (TP.EMPRESA = PECAOS.EMPRESA and
                                                                     TP.REVENDA = PECAOS.REVENDA and
                                                                     TP.TIPO_SERVICO = PECAOS.TIPO_SERVICO)
                                  inner join PEC_ITEM_ESTOQUE PECA on (PECA.EMPRESA = PECAOS.EMPRESA and
                                                                       PECA.ITEM_ESTOQUE = PECAOS.ITEM_ESTOQUE)
                                  inner join OFI_SOLICITACAO SOL on (SOL.EMPRESA = PECAOS.EMPRESA and
                                                                     SOL.REVENDA = PECAOS.REVENDA and
                                                                     SOL.CONTATO = PECAOS.CONTATO and
                                                                     SOL.NRO_SOLICITACAO = PECAOS.NRO_SOLICITACAO)
                                  inner join OFI_ATENDIMENTO ATE on (ATE.EMPRESA = PECAOS.EMPRESA and
                                                                     ATE.REVENDA = PECAOS.REVENDA and
                                                                     ATE.CONTATO = PECAOS.CONTATO)
                                  inner join FAT_VENDEDOR VEN on (VEN.EMPRESA = ATE.EMPRESA and
                                                                  VEN.REVENDA = ATE.REVENDA and
                                                                  VEN.VENDEDOR = ATE.VENDEDOR)
                                  where PECAOS.EMPRESA = :Empresa
                                    and PECAOS.REVENDA = :Revenda
                                    and PECAOS.CONTATO = :Contato
                                    and {(bloqueioSemEncerrar ? "cast(SOL.NRO_SOLICITACAO as varchar) in (:ListSolicitacoesFechamento)" : "SOL.TIPO_SERVICO_OS = :TipoServicoOS")}
                                    and PECAOS.SITUACAO <> 'B'
                                  group by PECAOS.EMPRESA,
                                           PECAOS.REVENDA,
                                           PECAOS.CONTATO,
                                           PECAOS.NRO_OS,
                                           PECAOS.ITEM_ESTOQUE,
                                           PECA.ITEM_ESTOQUE_PUB,
                                           PECA.DES_ITEM_ESTOQUE,
                                           PECA.MARCA,
                                           PECA.GRUPO,
                                           ATE.DEPARTAMENTO,
                                           VEN.DEPARTAMENTO,
                                           PECAOS.CONTATO,
                                           PECAOS.TIPO_SERVICO,
                                           SOL.TIPO_SERVICO_OS
                                    having sum(PECAOS.QUANTIDADE) <> 0) PECAOS_ENC on (PECAOS_ENC.EMPRESA = REF.EMPRESA and
                                                                                       PECAOS_ENC.REVENDA = REF.REVENDA and
                                                                                       PECAOS_ENC.DEPARTAMENTO = REF.DEPARTAMENTO and
                                                                                       PECAOS_ENC.MARCA = REF.MARCA and
                                                                                       PECAOS_ENC.GRUPO = REF.GRUPO) 
                     inner join FAT_CONDICAO_PAGAMENTO COND on (COND.EMPRESA = PAG.EMPRESA and
                                                                COND.CONDICAO = PAG.CONDICAO)
                     inner join OFI_FORMA_PAGAMENTO_OS OFPOS on (OFPOS.EMPRESA = PECAOS_ENC.EMPRESA AND
                                                                 OFPOS.REVENDA = PECAOS_ENC.REVENDA AND
                                                                 OFPOS.NRO_OS = PECAOS_ENC.NRO_OS AND
                                                                 OFPOS.TIPO_SERVICO_OS = {(bloqueioSemEncerrar ? ":TipoServicoOSNroSol" : "PECAOS_ENC.TIPO_SERVICO_OS")} AND
                                                                 OFPOS.CONDICAO = COND.CONDICAO AND
                                                                 OFPOS.ORIGEM = 'G')
                     where PECAOS_ENC.PER_DESCONTO > PAG.PCT_DESCONTO";

            // The argument supplies Empresa, Revenda and Contato, plus whichever of
            // ListSolicitacoesFechamento, TipoServicoOSNroSol or TipoServicoOS the chosen branch
            // refers to.
            return DbContext.ObterLista<ItemDescontoBloqueadoOficinaModel>(sql, ordemServico);
        }
    }
}
