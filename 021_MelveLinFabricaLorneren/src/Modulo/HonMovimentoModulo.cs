/*
 * Data access for HON_MOVIMENTO rows: insert, full edit, a narrower update that links a document,
 * status change, lookups by ID or by NUMERO_DN, DOCUMENTO and DTA_PAGAMENTO, and a filtered
 * listing. The insert writes the model's Id exactly as given, and ObterProximoId computes the next
 * value from the current maximum. Most methods take an optional transaction and forward it to
 * DbContext, so reading an ID, checking for a duplicate and inserting can share one transaction.
 * Only ListarHonMovimento builds its SQL from input, using CNPUtils helpers for the
 * EMPRESA/REVENDA and STATUS conditions.
 */
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;

namespace MelveLin.Fabrica.Lorneren.Modulo
{
    public class HonMovimentoModulo : BaseModulo
    {
        /// <summary>
        /// Column list whose aliases match the HonMovimentoModel properties. It ends with a space
        /// so ListarHonMovimento can append its conditions directly after it.
        /// </summary>
        private const string SELECT_SQL = @"SELECT ID Id,
                                                   EMPRESA Empresa,
                                                   REVENDA Revenda,
                                                   DTA_PAGAMENTO DtaPagamento,
                                                   NUMERO_DN NumeroDn,
                                                   DOCUMENTO Documento, 
                                                   COD_HISTORICO CodHistorico,
                                                   HISTORICO Historico,
                                                   VALOR Valor,
                                                   NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                                   SERIE_NOTA_FISCAL SerieNotaFiscal,
                                                   TITULO Titulo,
                                                   DUPLICATA Duplicata,
                                                   CLIENTE Cliente,
                                                   TIPO Tipo,
                                                   DC Dc,
                                                   DTA_MOVIMENTO DtaMovimento,
                                                   DEPARTAMENTO Departamento,
                                                   OPERACAO Operacao,
                                                   STATUS Status
                                              FROM HON_MOVIMENTO ";

        public HonMovimentoModulo() : base() { }

        public HonMovimentoModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }

        /// <summary>
        /// Inserts all twenty columns, ID included, from the model. Nothing here assigns Id, so the
        /// model must already carry it.
        /// </summary>
        public void InserirHonMovimento(HonMovimentoModel movimento, IDbTransaction transaction = null)
        {
            var cmdText = @"INSERT INTO HON_MOVIMENTO 
                                (ID,
                                 EMPRESA,
                                 REVENDA,
                                 DTA_PAGAMENTO,
                                 NUMERO_DN,
                                 DOCUMENTO, 
                                 COD_HISTORICO,
                                 HISTORICO,
                                 VALOR,
                                 NUMERO_NOTA_FISCAL,
                                 SERIE_NOTA_FISCAL,
                                 TITULO,
                                 DUPLICATA,
                                 CLIENTE,
                                 TIPO,
                                 DC,
                                 DTA_MOVIMENTO,
                                 DEPARTAMENTO,
                                 OPERACAO,
                                 STATUS) VALUES 
                                (:Id,
                                 :Empresa,
                                 :Revenda,
                                 :DtaPagamento,
                                 :NumeroDn,
                                 :Documento,
                                 :CodHistorico,
                                 :Historico,
                                 :Valor,
                                 :NumeroNotaFiscal,
                                 :SerieNotaFiscal,
                                 :Titulo,
                                 :Duplicata,
                                 :Cliente,
                                 :Tipo,
                                 :Dc,
                                 :DtaMovimento,
                                 :Departamento,
                                 :Operacao,
                                 :Status)";

            DbContext.Execute(cmdText, movimento, transaction);
        }

        /// <summary>
        /// The next ID is one more than the current maximum; for example, a maximum of 41 gives 42.
        /// A scalar of zero or below gives 1.
        /// </summary>
        public int ObterProximoId(IDbTransaction transaction = null)
        {
            var cmdText = @"SELECT MAX(ID) FROM HON_MOVIMENTO";

            var id = DbContext.ObterScalar<int>(cmdText, transaction: transaction);

            return id <= 0 ? 1 : id + 1;
        }

        /// <summary>
        /// Rewrites every column except ID, EMPRESA and REVENDA on the row whose ID equals the
        /// model's Id.
        /// </summary>
        public void EditarHonMovimento(HonMovimentoModel movimento, IDbTransaction transaction = null)
        {
            var cmdText = @"UPDATE HON_MOVIMENTO SET
                                       DTA_PAGAMENTO = :DtaPagamento,
                                       NUMERO_DN = :NumeroDn,
                                       DOCUMENTO = :Documento, 
                                       COD_HISTORICO = :CodHistorico,
                                       HISTORICO = :Historico,
                                       VALOR = :Valor,
                                       NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
                                       SERIE_NOTA_FISCAL = :SerieNotaFiscal,
                                       TITULO = :Titulo,
                                       DUPLICATA = :Duplicata,
                                       CLIENTE = :Cliente,
                                       TIPO = :Tipo,
                                       DC = :Dc,
                                       DTA_MOVIMENTO = :DtaMovimento,
                                       DEPARTAMENTO = :Departamento,
                                       OPERACAO = :Operacao,
                                       STATUS = :Status 
                                 WHERE ID = :Id";

            DbContext.Execute(cmdText, movimento, transaction);
        }

        /// <summary>
        /// Sets only TITULO, DUPLICATA, CLIENTE, TIPO, DEPARTAMENTO, OPERACAO and STATUS. The
        /// payment date, value and history columns are left as they are.
        /// </summary>
        public void VincularDocumento(HonMovimentoModel movimento, IDbTransaction transaction = null)
        {
            var cmdText = @"UPDATE HON_MOVIMENTO SET
                                       TITULO = :Titulo,
                                       DUPLICATA = :Duplicata,
                                       CLIENTE = :Cliente,
                                       TIPO = :Tipo,
                                       DEPARTAMENTO = :Departamento,
                                       OPERACAO = :Operacao,
                                       STATUS = :Status 
                                 WHERE ID = :Id";

            DbContext.Execute(cmdText, movimento, transaction);
        }

        /// <summary>
        /// Loads a single row by ID, using the same column list and aliases as SELECT_SQL.
        /// </summary>
        public HonMovimentoModel ObterHonMovimento(int id, IDbTransaction transaction = null)
        {
            var cmdText = @"SELECT ID Id,
                                                   EMPRESA Empresa,
                                                   REVENDA Revenda,
                                                   DTA_PAGAMENTO DtaPagamento,
                                                   NUMERO_DN NumeroDn,
                                                   DOCUMENTO Documento, 
                                                   COD_HISTORICO CodHistorico,
                                                   HISTORICO Historico,
                                                   VALOR Valor,
                                                   NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                                   SERIE_NOTA_FISCAL SerieNotaFiscal,
                                                   TITULO Titulo,
                                                   DUPLICATA Duplicata,
                                                   CLIENTE Cliente,
                                                   TIPO Tipo,
                                                   DC Dc,
                                                   DTA_MOVIMENTO DtaMovimento,
                                                   DEPARTAMENTO Departamento,
                                                   OPERACAO Operacao,
                                                   STATUS Status
                                              FROM HON_MOVIMENTO 
                                 WHERE ID = :id";

            return DbContext.Obter<HonMovimentoModel>(cmdText, new { id }, transaction);
        }

        /// <summary>
        /// Looks for a row with the same NUMERO_DN, DOCUMENTO and DTA_PAGAMENTO, each compared by
        /// equality. Only a positive ID counts as found, so a returned ID of zero reads as false.
        /// </summary>
        public bool ExisteHonMovimento(int numeroDn, string documento, DateTime dtaPagamento, IDbTransaction transaction = null)
        {
            var cmdText = @"SELECT ID
                                  FROM HON_MOVIMENTO
                                 WHERE NUMERO_DN = :numeroDn 
                                   AND DOCUMENTO = :documento 
                                   AND DTA_PAGAMENTO = :dtaPagamento";

            return DbContext.ObterScalar<int>(cmdText, new { numeroDn, documento, dtaPagamento }, transaction) > 0;
        }

        /// <summary>
        /// Builds the query from whichever filters are set. The EMPRESA/REVENDA condition comes
        /// from CNPUtils when EmpresaRevenda is given, followed by COD_HISTORICO, a DTA_PAGAMENTO
        /// range when both dates are present, and a STATUS list. The filter values travel as named
        /// parameters.
        /// </summary>
        public List<HonMovimentoModel> ListarHonMovimento(ParametrosPesquisaHonMovimentoModel filtros)
        {
            // param starts as filtros converted by CNPUtils.GetExpandibleObject. It is replaced by
            // the object returned from the EMPRESA/REVENDA helper when that helper runs, so any
            // parameters the helper adds go along with the query.
            ExpandoObject param = CNPUtils.GetExpandibleObject(filtros);
            var retRuleEmprRev = new SqlEmpresaRevendaResult();

            if (filtros.EmpresaRevenda != null)
            {
                // The helper returns the SQL fragment in Command and the parameter object in
                // Parameter, and the two are used together below.
                retRuleEmprRev = CNPUtils.GetSqlInClauseEmpresaRevenda(filtros.EmpresaRevenda, "EMPRESA", "REVENDA", param);
                param = retRuleEmprRev.Parameter;
            }

            // COD_HISTORICO begins with "where" when no EMPRESA/REVENDA condition precedes it and
            // with "and" otherwise; the date and STATUS conditions always begin with "and". For
            // example, EmpresaRevenda set and CodHistorico "X" give "where <pairs> and
            // COD_HISTORICO = :CodHistorico".
            var cmdText = @$"{SELECT_SQL}
                                    {(filtros.EmpresaRevenda != null ? $"where {retRuleEmprRev.Command}" : "")}
                                    {(!string.IsNullOrEmpty(filtros.CodHistorico) ? ((filtros.EmpresaRevenda != null) ? "and" : "where") + " COD_HISTORICO = :CodHistorico" : "")}
                                    {(filtros.DtaInicial.HasValue && filtros.DtaFinal.HasValue ? $"and DTA_PAGAMENTO BETWEEN :DtaInicial AND :DtaFinal" : "")}
                                    {(!string.IsNullOrEmpty(filtros.Status) ? "and " + CNPUtils.AjustaInSelect("STATUS", filtros.Status, "in", 995) : "")}";

            // The rows are sorted in memory by the model's Ordem property after loading, because
            // the SQL has no ORDER BY.
            return DbContext.ObterLista<HonMovimentoModel>(cmdText, param).OrderBy(p => p.Ordem).ToList();
        }

        /// <summary>
        /// Sets STATUS on the row with the given ID, binding the char through the status parameter.
        /// </summary>
        public void AtualizaStatusHonMovimento(int codigo, char status, IDbTransaction transaction = null)
        {
            var cmdText = @"UPDATE HON_MOVIMENTO 
                                   SET STATUS = :status 
                                 WHERE ID     = :codigo";

            DbContext.Execute(cmdText, new { codigo, status }, transaction);
        }
    }
}
