/*
 * Looks up credit-card receivable titles (type CT) so imported card payment and advance records
 * can be matched to them, and also reads, counts, updates and inserts rows in FIN_TITULO. Both
 * matching methods start from one shared base query and then append "and" clauses for installment,
 * NSU or batch/value, and emission date, choosing SQL Server or non-SQL Server syntax through
 * DbContext.IsSqlServer. The other methods run single-purpose statements keyed by empresa,
 * revenda, titulo, duplicata and cliente. BuscaTitulos is a separate filtered search, and
 * BuscaAdiantamentosProposta gathers payable advance titles through ConsultaTitulo and sorts them
 * by proposal.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Responses;
using MelveLin.DTO.Results.Financeiro;
using MelveLin.Infra;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;

namespace MelveLin.Financeiro.Modulos
{
    public partial class FinTituloModulo : Infra.Modulos.BaseModulo
    {
        #region ObterTitulosOutrosAntecipacao
        /// <summary>
        /// Builds the base select for open card titles: it joins title, client and bank, limits
        /// rows to the given filiais and bank list, keeps only TIPO 'CT' with STATUS 'EM', and
        /// accepts a bank whose establishment equals :ValEstabelecimento either directly or through
        /// a FIN_BANCO_ESTABELECIMENTO row. The text ends inside the where clause so callers can
        /// append further " and ..." conditions.
        /// </summary>
        private static string SqlBaseLayoutOutros(string filiais, string banco)
        {
            // The administrator fee falls back to the bank's fee when the title has none, through
            // COALESCE.
            return
                @$"select T.EMPRESA Empresa, 
                             T.REVENDA Revenda,
                             T.TITULO Titulo,
                             T.DUPLICATA Duplicata,
                             T.NUMERO_LOTE_CARTAO NumeroLoteCartao,
                             T.CLIENTE Cliente,
                             T.VAL_TITULO ValTitulo,
                             T.ORIGEM Origem,
                             COALESCE(T.TAXA_ADMINISTRADORA, B.TAXA_ADMINISTRADORA) TaxaAdministradora,
                             T.DEPARTAMENTO Departamento,
                             C.NOME Nome,
                             T.DTA_EMISSAO DtaEmissao, 
                             T.BANCO Banco, 
                             B.DES_BANCO DesBanco
                      from FIN_TITULO T, FAT_CLIENTE C, FIN_BANCO B
                      where {CNPUtils.SQLEmpresaRevendaCNPUtils(filiais, "T.EMPRESA", "T.REVENDA")} 
                        and C.CLIENTE = T.CLIENTE
                        and B.EMPRESA = T.EMPRESA
                        and B.REVENDA = T.REVENDA
                        and B.BANCO  = T.BANCO
                        and (B.ESTABELECIMENTO = :ValEstabelecimento
                         OR EXISTS (SELECT EMPRESA
                                    FROM FIN_BANCO_ESTABELECIMENTO BE
                                    WHERE BE.EMPRESA = B.EMPRESA
                                      AND BE.REVENDA = B.REVENDA
                                      AND BE.BANCO   = B.BANCO
                                      AND BE.ESTABELECIMENTO = :ValEstabelecimento))
                        and T.BANCO IN ({ListaBancos(banco)})
                        and T.TIPO = 'CT'
                        and T.STATUS = 'EM'";
        }

        /// <summary>
        /// Returns open card titles matching one advance record. It filters on installment, then on
        /// NSU when one is given, or otherwise on card batch number plus title value, and adds the
        /// emission date only when that filter is enabled.
        /// </summary>
        public List<ObterTitulosOutros> ObterTitulosOutrosAntecipacao(int ini_data_emissao, int fim_data_emissao, InicialImportacaoRequest request, GravaAntecipacaoModel valores)
        {
            string sql = SqlBaseLayoutOutros(request.Filiais, request.Banco);
            // Pads a one-character installment to two digits and writes it back into the caller's
            // model, so "1" becomes "01". A null ValParcela throws here because Trim is called on
            // it.
            if (valores.ValParcela.Trim().Length < 2)
            {
                valores.ValParcela = valores.ValParcela.PadLeft(2, '0');
            }

            if (!string.IsNullOrEmpty(valores.ValParcela))
            {
                // Matches the duplicata both as text and as a number, so "01" finds a stored '01'
                // or a stored 1. Convert.ToInt32 throws FormatException when the installment is
                // not numeric.
                sql += $" and (T.DUPLICATA = :ValParcela or T.DUPLICATA = {Convert.ToInt32(valores.ValParcela)})";
            }
            if (!string.IsNullOrEmpty(valores.ValNSU))
            {
                // SQL Server has no LTRIM with a character set, so PATINDEX locates the first
                // character that is a letter, comma or digit 1-9 and SUBSTRING drops the leading
                // zeros before it. For example, NSU '000123' becomes '123' and is compared with
                // 123.
                if (DbContext.IsSqlServer())
                {
                    sql +=
                        $@" and (T.NSU = :ValNSU
                                or SUBSTRING(T.NSU,
                                             PATINDEX('%[a-z,1-9]%',
                                             T.NSU),
                                             LEN(T.NSU)) = {Convert.ToInt32(valores.ValNSU)}
                                or T.NSU_REDE = :ValNSU
                                or SUBSTRING(T.NSU_REDE,
                                             PATINDEX('%[a-z,1-9]%',
                                             T.NSU_REDE),
                                             LEN(T.NSU_REDE)) = {Convert.ToInt32(valores.ValNSU)} )";
                }
                else
                {
                    // On other databases Ltrim(col,0) strips leading zeros, so '000123' compares
                    // equal to 123. Both NSU and NSU_REDE are tried, in raw and zero-stripped
                    // form.
                    sql +=
                       $@" and (T.NSU = :ValNSU
                                or Ltrim(T.NSU,0) = {Convert.ToInt32(valores.ValNSU)}
                                or T.NSU_REDE = :ValNSU
                                or Ltrim(T.NSU_REDE,0) = {Convert.ToInt32(valores.ValNSU)} )";
                }
            }
            else
            {
                // With no NSU, the title must match both the card batch number and the exact
                // value.
                sql +=
                    @" and T.NUMERO_LOTE_CARTAO = :ValDocumento
                           and T.VAL_TITULO = :ValValor";
            }

            // The date filter needs the request flag, both range bounds non-zero and a real
            // emission date later than 1900-01-01 01:01:01 UTC. The bounds themselves are not used
            // in the SQL; only the exact date :ValDataEmissao is compared.
            if (request.FiltrarTitulosDataEmissao.GetValueOrDefault() && ini_data_emissao != 0 && fim_data_emissao != 0 && valores.ValDataEmissao > new DateTime(1900, 1, 1, 1, 1, 1, DateTimeKind.Utc))
            {
                sql += " and T.DTA_EMISSAO = :ValDataEmissao";
            }
            // Every possible parameter is passed whether or not its clause was appended.
            return DbContext.ObterLista<ObterTitulosOutros>(sql, new { request.Banco, valores.ValEstabelecimento, valores.ValParcela, valores.ValNSU, valores.ValDocumento, valores.ValValor, valores.ValDataEmissao });
        }
        #endregion
        #region ObterTitulosRegistro e App CSV
        /// <summary>
        /// Same matching flow as ObterTitulosOutrosAntecipacao, but the NSU or batch conditions
        /// come from ObterParteSqlOutros1. That method also checks the authorization number on SQL
        /// Server and the sales summary on other databases, so ValResumoVenda is passed as an extra
        /// parameter.
        /// </summary>
        public List<ObterTitulosOutros> ObterTitulosOutrosRegistro(int ini_data_emissao, int fim_data_emissao, GravaAntecipacaoModel valores, InicialImportacaoRequest request)
        {
            string sql = SqlBaseLayoutOutros(request.Filiais, request.Banco);
            // Mutates the caller's ValParcela exactly as in the advance lookup: it pads a
            // one-character value to two digits.
            if (valores.ValParcela.Trim().Length < 2)
            {
                valores.ValParcela = valores.ValParcela.PadLeft(2, '0');
            }
            if (!string.IsNullOrEmpty(valores.ValParcela))
            {
                sql += $" and (T.DUPLICATA = :ValParcela or T.DUPLICATA = {Convert.ToInt32(valores.ValParcela)})";
            }
            
            sql = ObterParteSqlOutros1(valores, sql);
            if (request.FiltrarTitulosDataEmissao.GetValueOrDefault() && ini_data_emissao != 0 && fim_data_emissao != 0 && valores.ValDataEmissao > new DateTime(1900, 1, 1, 1, 1, 1, DateTimeKind.Utc))
            {
                sql += " and T.DTA_EMISSAO = :ValDataEmissao";
            }
            return DbContext.ObterLista<ObterTitulosOutros>(sql, new { request.Banco, valores.ValEstabelecimento, valores.ValParcela, valores.ValNSU, valores.ValDocumento, valores.ValValor, valores.ValDataEmissao, valores.ValResumoVenda });
        }

        /// <summary>
        /// Appends the NSU or batch clause for the registration lookup and returns the extended
        /// SQL. The non-SQL Server branch never compares NSU columns. It uses the sales summary
        /// when status is "AC" and a summary is present, and falls back to batch number plus value
        /// otherwise.
        /// </summary>
        private string ObterParteSqlOutros1(GravaAntecipacaoModel valores, string sql)
        {
            if (!string.IsNullOrEmpty(valores.ValNSU))
            {
                if (DbContext.IsSqlServer())
                {
                    // NSU, NSU_REDE and NUMERO_AUTORIZACAO_CARTAO are each compared raw and with
                    // leading zeros stripped through PATINDEX/SUBSTRING. Convert.ToInt32 throws
                    // when ValNSU is not numeric.
                    sql +=
                        $@" and (T.NSU = :ValNSU
                                or SUBSTRING(T.NSU,
                                             PATINDEX('%[a-z,1-9]%',
                                             T.NSU),
                                             LEN(T.NSU)) = {Convert.ToInt32(valores.ValNSU)}
                                or T.NSU_REDE = :ValNSU
                                or SUBSTRING(T.NSU_REDE,
                                             PATINDEX('%[a-z,1-9]%',
                                             T.NSU_REDE),
                                             LEN(T.NSU_REDE)) = {Convert.ToInt32(valores.ValNSU)} 
                                or T.NUMERO_AUTORIZACAO_CARTAO = :ValNSU
                                or SUBSTRING(T.NUMERO_AUTORIZACAO_CARTAO,PATINDEX('%[a-z,1-9]%',T.NUMERO_AUTORIZACAO_CARTAO),LEN(T.NUMERO_AUTORIZACAO_CARTAO)) = {Convert.ToInt32(valores.ValNSU)})";
                }
                else
                {
                    // The test is against "" only, so a null ValResumoVenda still enters this
                    // branch.
                    if (valores.ValStatus == "AC" && valores.ValResumoVenda != "")
                    {
                        // Matches the sales summary as text or with leading zeros removed, for
                        // example '00456' against 456.
                        sql +=
                            $@" and (T.RESUMO_VENDA = :ValResumoVenda or
                                            Ltrim(T.RESUMO_VENDA,0) = {Convert.ToInt32(valores.ValResumoVenda)})";
                    }
                    else
                    {
                        sql +=
                       @" and T.NUMERO_LOTE_CARTAO = :ValDocumento
                                  and T.VAL_TITULO = :ValValor";
                    }
                }
            }
            else
            {
                // With no NSU, the title is matched by batch number and exact value, as in the
                // advance lookup.
                sql +=
                    @" and T.NUMERO_LOTE_CARTAO = :ValDocumento
                           and T.VAL_TITULO = :ValValor";
            }
            return sql;
        }
        #endregion

        #region Outros Métodos
        /// <summary>
        /// Counts CT titles with STATUS 'PT' for the full title key. A result of 0 means no such
        /// title is in that status.
        /// </summary>
        public int ObterTitulosProcessa(int empresa, int revenda, long titulo, string duplicata, int cliente)
        {
            string sql =
                @"select count(*)
                           from FIN_TITULO
                           where EMPRESA   = :empresa
                             and REVENDA   = :revenda
                             and TITULO    = :titulo
                             and DUPLICATA = :duplicata
                             and CLIENTE   = :cliente
                             and TIPO      = 'CT'
                             and STATUS    = 'PT'";
            return DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, titulo, duplicata, cliente });
        }

        /// <summary>
        /// Reads operation, department, billing and bank data for a CT title key regardless of
        /// status. A key with several rows returns them all, and no match returns an empty list.
        /// </summary>
        public List<ObterTitulosFaturamento> ObterTitulosFaturamento(int empresa, int revenda, long titulo, string duplicata, int cliente)
        {
            string sql =
                @"SELECT OPERACAO Operacao,
                                  DEPARTAMENTO Departamento,
                                  TIPO Tipo,
                                  TIPO_COBRANCA TipoCobranca,
                                  CAIXA Caixa,
                                  BANCO Banco,
                                  ORIGEM Origem,
                                  VAL_TITULO ValTitulo
                           FROM FIN_TITULO
                           WHERE EMPRESA   = :empresa
                             and REVENDA   = :revenda
                             and TITULO    = :titulo
                             and DUPLICATA = :duplicata
                             and CLIENTE   = :cliente
                             and TIPO      = 'CT'";
            return DbContext.ObterLista<ObterTitulosFaturamento>(sql, new { empresa, revenda, titulo, duplicata, cliente });
        }
        /// <summary>
        /// Marks a CT title as sent by setting ENVIADO to 2 and writes the new status and
        /// last-change date. When a transaction is given, the update takes part in it, so the
        /// caller controls commit or rollback.
        /// </summary>
        public void UpdateStatusCampoEnviado(CartoesCreditoModel item, string status, DateTime dtaUltimaAlteracao, IDbTransaction transacao = null)
        {
            string sql = @"UPDATE FIN_TITULO
                           SET ENVIADO = 2,
                               STATUS = :Status,
                               DTA_ULTIMA_ALTERACAO = :DtaUltimaAlteracao
                           WHERE EMPRESA   = :Empresa
                             and REVENDA   = :Revenda
                             and TITULO    = :Titulo
                             and DUPLICATA = :Duplicata
                             and CLIENTE   = :Cliente
                             and tipo = 'CT'";

            // The key values come from the card item. Status and date are renamed so their names
            // match :Status and :DtaUltimaAlteracao.
            DbContext.ExecuteCommand(sql, new
            {
                item.Empresa,
                item.Revenda,
                item.Titulo,
                item.Duplicata,
                item.Cliente,
                Status = status,
                DtaUltimaAlteracao = dtaUltimaAlteracao
            },
            transacao, true);
        }
        /// <summary>
        /// Inserts one FIN_TITULO row from the model. Parameters bind by name, so the model must
        /// expose properties such as DataEmissao, ValorTitulo and DataUltimaAlteracao for the named
        /// columns. It returns true when at least one row was affected.
        /// </summary>
        public bool InsereTitulo(FinTituloModel titulo, IDbTransaction transacao = null)
        {
            string sql =
                @"INSERT INTO FIN_TITULO
                            (
                                EMPRESA,
                                REVENDA,
                                TIPO,
                                TIPO_COBRANCA,
                                AUTORIZACAO,
                                STATUS,
                                TITULO,
                                DUPLICATA,
                                CLIENTE,
                                OPERACAO,
                                DEPARTAMENTO,
                                USUARIO,
                                DTA_EMISSAO,
                                DTA_CONTABIL,
                                DTA_VENCIMENTO,
                                DTA_CANCELAMENTO,
                                PAGAR_RECEBER,
                                HISTORICO,
                                VAL_TITULO,
                                BANCO,
                                GRUPO,
                                TRANSACAO,
                                ORIGEM,
                                DTA_ULTIMA_ALTERACAO,
                                REFCRUZADA,
                                REVENDA_REFCRUZADA
                            )
                            VALUES
                            (
                                :Empresa,
                                :Revenda,
                                :Tipo,
                                :TipoCobranca,
                                :Autorizacao,
                                :Status,
                                :Titulo,
                                :Duplicata,
                                :Cliente,
                                :Operacao,
                                :Departamento,
                                :Usuario,
                                :DataEmissao,
                                :DataContabil,
                                :DataVencimento,
                                :DataCancelamento,
                                :PagarReceber,
                                :Historico,
                                :ValorTitulo,
                                :Banco,
                                :Grupo,
                                :Transacao,
                                :Origem,
                                :DataUltimaAlteracao,                                
                                :RefCruzada,
                                :RevendaRefCruzada
                                )";
            return (DbContext.Execute(sql, titulo, transacao, true) > 0);
        }
        /// <summary>
        /// Searches open CT titles for the given filiais, with optional filters on client name
        /// prefix, NSU or transaction id, establishment and value.
        /// </summary>
        public List<BuscaTitulosResponse> BuscaTitulos(BuscaTitulosRequest request)
        {
            string sql =
                @"SELECT F.EMPRESA Empresa, 
                                   F.REVENDA Revenda, 
                                   F.TITULO Titulo, 
                                   F.DUPLICATA Duplicata, 
                                   F.CLIENTE Cliente, 
                                   F.VAL_TITULO ValTitulo,
                                   F.DEPARTAMENTO Departamento, 
                                   F.ORIGEM Origem, 
                                   C.NOME Nome, 
                                   F.DTA_VENCIMENTO DtaVencimento,
                                   B.BANCO Banco, 
                                   B.DES_BANCO DesBanco, 
                                   F.NSU Nsu, 
                                   F.NSU_REDE NsuRede, 
                                   F.TRANSACTION_ID TransctionId,
                                   COALESCE(F.TAXA_ADMINISTRADORA, B.TAXA_ADMINISTRADORA) TaxaAdministradora
                            FROM FIN_TITULO F, FAT_CLIENTE C, FIN_BANCO B
                            WHERE " + CNPUtils.SQLEmpresaRevendaCNPUtils(request.Filiais, "F.EMPRESA", "F.REVENDA") + @"
                                  AND B.EMPRESA = F.EMPRESA
                                  AND B.REVENDA = F.REVENDA
                                  AND B.BANCO   = F.BANCO
                                  AND F.CLIENTE = C.CLIENTE
                                  AND F.TIPO = 'CT'
                                  AND F.STATUS = 'EM'";

            // A client filter is a prefix match: "JOAO" binds ClienteLike as "JOAO%".
            if (!string.IsNullOrEmpty(request.Cliente))
            {
                sql += " AND C.NOME like :ClienteLike";
            }
            if (!string.IsNullOrEmpty(request.Nsu))
            {
                // An NSU longer than 30 characters after trimming is treated as a transaction id
                // and compared with TRANSACTION_ID. The untrimmed value is the one bound to :Nsu.
                if (request.Nsu.Trim().Length > 30)
                {
                    sql += " AND F.TRANSACTION_ID = :Nsu";
                }
                else if (DbContext.IsSqlServer())
                {
                    // Compares NSU and NSU_REDE after PATINDEX/SUBSTRING drops leading zeros,
                    // against the NSU text as given. A value such as '00123' keeps its zeros on
                    // the parameter side.
                    sql += @" AND  ((SUBSTRING(F.NSU,PATINDEX('%[a-z,1-9]%',F.NSU),LEN(F.NSU)) = :Nsu)
                                   OR 
                                   (SUBSTRING(F.NSU_REDE,PATINDEX('%[a-z,1-9]%',F.NSU_REDE),LEN(F.NSU_REDE)) = :Nsu))";
                }
                else
                {
                    sql += @" AND ((LTRIM(F.NSU,0) = :Nsu)
                                  OR
                                  (LTRIM(F.NSU_REDE,0) = :Nsu))";
                }
            }
            else
            {
                // The establishment and value filters apply only when no NSU is given. An NSU
                // search ignores both.
                sql += @" AND (B.ESTABELECIMENTO = :Estabelecimento
                              OR EXISTS (SELECT EMPRESA 
                                         FROM FIN_BANCO_ESTABELECIMENTO BE
                                         WHERE BE.EMPRESA = B.EMPRESA
                                           AND BE.REVENDA = B.REVENDA
                                           AND BE.BANCO   = B.BANCO
                                           AND BE.ESTABELECIMENTO = :Estabelecimento))";
                // A value of zero or less leaves the value unfiltered.
                if (request.Valor > 0)
                {
                    sql += @" AND F.VAL_TITULO = :Valor";
                }
            }
            return DbContext.ObterLista<BuscaTitulosResponse>(sql, new {request.Cliente, ClienteLike = request.Cliente + "%", request.Nsu, request.Estabelecimento, request.Valor});
        }

        /// <summary>
        /// Collects advance titles (Tipo "AD", PagarReceber "P") for each proposal by calling
        /// ConsultaTitulo once per entry and concatenating the results. An empty input returns an
        /// empty list.
        /// </summary>
        public List<ConsultaTituloResult> BuscaAdiantamentosProposta(List<AdiantamentoFIResponse> Adiantamentos)
        {
            List<ConsultaTituloResult> adiantamentos = new List<ConsultaTituloResult>();

            foreach (AdiantamentoFIResponse Adiantamento in Adiantamentos)
            {
                adiantamentos.AddRange(
                    ConsultaTitulo(
                            new ConsultaTituloRequest
                            {
                                Empresa = Adiantamento.Empresa,
                                Revenda = Adiantamento.Revenda,
                                PagarReceber = "P",
                                Tipo = "AD",
                                TipoRetorno = Adiantamento.TipoRetorno,
                                PropostaAd = Adiantamento.Proposta
                            }));
            }

            // Sorts by proposal. OrderBy is stable, so titles of the same proposal keep the order
            // in which ConsultaTitulo returned them.
            return adiantamentos.OrderBy(x => x.PropostaAd).ToList();
        }

        #endregion
    }
}
