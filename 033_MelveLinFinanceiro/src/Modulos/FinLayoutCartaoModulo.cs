/*
 * Reads and writes rows of the FIN_LAYOUT_CARTAO table, one row per ADMINISTRADORA value, through
 * the DbContext inherited from BaseModulo. The shared sqlAux select feeds the full list,
 * single-row, update and delete paths, and each path appends its own ORDER BY or WHERE clause.
 * Insert and update pass the model itself to DbContext.Execute alongside colon-prefixed
 * placeholders. Every write then hands a before and after model to
 * FuncoesGerais.GravaLogAlteracao, so update and delete must read the stored row before changing
 * it.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro.Compartilhado;
using MelveLin.Geral;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Financeiro.Modulos
{
    public class FinLayoutCartaoModulo : BaseModulo
    {
        /// <summary>
        /// One helper per module object, used by each write method to record the change once its
        /// SQL has run.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        
        /// <summary>
        /// Base select for a full layout row. Every column is aliased to the FinLayoutCartaoModel
        /// property name, so rows map onto the model by name, and the same names come back as
        /// :placeholders in the insert and update. The string stops at the table name with no
        /// trailing space, which is why callers append ' ORDER BY' or ' where' with a leading
        /// space. A new column has to be added here, to the insert column and values lists and to
        /// the update SET list together.
        /// </summary>
        private string sqlAux = @"select ADMINISTRADORA as Administradora,
                                DESCRICAO as Descricao,
                                ID_DETALHE as IdDetalhe,     
                                INI_DETALHE as IniDetalhe,
                                FIM_DETALHE as FimDetalhe,
                                INI_DOCUMENTO as IniDocumento,
                                FIM_DOCUMENTO as FimDocumento,
                                INI_PARCELA as IniParcela,
                                FIM_PARCELA as FimParcela,
                                INI_DTA_CREDITO as IniDtaCredito,
                                FIM_DTA_CREDITO as FimDtaCredito,
                                FORMATO_DTA_CREDITO as FormatoDtaCredito,
                                INI_VAL_CREDITO as IniValCredito,
                                FIM_VAL_CREDITO as FimValCredito,
                                DEC_VAL_CREDITO as DecValCredito,
                                INI_VAL_DESCONTO as IniValDesconto,
                                FIM_VAL_DESCONTO as FimValDesconto,
                                DEC_VAL_DESCONTO as DecValDesconto,
                                STATUS_CREDITO as StatusCredito,
                                INI_STATUS_CREDITO as IniStatusCredito,
                                FIM_STATUS_CREDITO as FimStatusCredito,
                                TRANSACAO as Transacao,
                                INI_TRANSACAO as IniTransacao,   
                                FIM_TRANSACAO as FimTransacao,
                                INI_EMPRESA as IniEmpresa,
                                FIM_EMPRESA as FimEmpresa,
                                DETALHE_DOCUMENTO as DetalheDocumento,
                                DETALHE_PARCELA as DetalheParcela,
                                DETALHE_DTA_CREDITO as DetalheDtaCredito,
                                DETALHE_VAL_CREDITO as DetalheValCredito,
                                DETALHE_VAL_DESCONTO as DetalheValDesconto,
                                DETALHE_STATUS_CREDITO as DetalheStatusCredito,
                                DETALHE_TRANSACAO as DetalheTransacao,
                                DETALHE_EMPRESA as DetalheEmpresa,
                                DETALHE_NSU as DetalheNSU,
                                ID_DETALHE_2 as IdDetalhe2,
                                INI_NSU as IniNSU,
                                FIM_NSU as FimNSU,
                                INI_DTA_EMISSAO as IniDtaEmissao,
                                FIM_DTA_EMISSAO as FimDtaEmissao,
                                FORMATO_DTA_EMISSAO as FormatoDtaEmissao,
                                DETALHE_DTA_EMISSAO as DetalheDtaEmissao,
                                STATUS_RESUMO_VENDA as StatusResumoVenda,
                                INI_RESUMO_VENDA as IniResumoVenda,
                                FIM_RESUMO_VENDA as FimResumoVenda,
                                DETALHE_RESUMO_VENDA as DetalheResumoVenda,
                                INI_STATUS_RESUMO_VENDA as IniStatusResumoVenda,
                                FIM_STATUS_RESUMO_VENDA as FimStatusResumoVenda,
                                DETALHE_STATUS_RESUMO_VENDA as DetalheStatusResumoVenda,
                                INI_VALCRED_RESUMO_VENDA as IniValcredResumoVenda,
                                FIM_VALCRED_RESUMO_VENDA as FimValcredResumoVenda,
                                DEC_VAL_CRED_RESUMO_VENDA as DecValCredResumoVenda,
                                DETALHE_VALCRED_RESUMO_VENDA as DetalheValcredResumoVenda
                                from FIN_LAYOUT_CARTAO";

        /// <summary>
        /// Returns only the ADMINISTRADORA and DESCRICAO columns, ordered by ADMINISTRADORA, for
        /// callers that need a code and a label rather than a full layout. It does not use sqlAux,
        /// so columns added there never show up here.
        /// </summary>
        public IList<FinLayoutCartaoSelecaoResponse> ObterLayoutCartaoSelecaoResponse()
        {
            const string sql = @"SELECT ADMINISTRADORA Administradora, DESCRICAO Descricao FROM FIN_LAYOUT_CARTAO ORDER BY ADMINISTRADORA";

            var result = DbContext.ObterLista<FinLayoutCartaoSelecaoResponse>(sql);

            return result;
        }

        public List<FinLayoutCartaoModel> GetLayoutCartao()
        {            
            // The leading space is required: sqlAux ends in 'FIN_LAYOUT_CARTAO', so without it the
            // text would run together as FIN_LAYOUT_CARTAOORDER.
            string sqlString = sqlAux + " ORDER BY ADMINISTRADORA";
            return DbContext.ObterLista<FinLayoutCartaoModel>(sqlString);
        }

        /// <summary>
        /// Looks up one layout by the same ADMINISTRADORA key that the update and delete methods
        /// filter on. The int is written straight into the SQL text, so administradora 5 makes the
        /// query end in 'from FIN_LAYOUT_CARTAO where ADMINISTRADORA = 5'.
        /// </summary>
        public FinLayoutCartaoModel GetItemLayoutCartao(int administradora)
        {
            string sqlString = sqlAux + $" where ADMINISTRADORA = {administradora}";
            return DbContext.Obter<FinLayoutCartaoModel>(sqlString);
        }

        /// <summary>
        /// Inserts one complete layout row whose key comes from the model itself. Nothing here
        /// reads the table before the insert.
        /// </summary>
        public void PostLayoutCartao(FinLayoutCartaoModel layoutCartao)
        {
            // SQL pairs columns and values by position, so each :Name must stay at the same
            // position as its column. Each name matches a model property as aliased in sqlAux.
            string sql = @"insert into FIN_LAYOUT_CARTAO 
                                (ADMINISTRADORA, DESCRICAO, ID_DETALHE, INI_DETALHE, FIM_DETALHE, INI_DOCUMENTO, FIM_DOCUMENTO,
                                INI_PARCELA, FIM_PARCELA, INI_DTA_CREDITO, FIM_DTA_CREDITO, FORMATO_DTA_CREDITO,
                                INI_VAL_CREDITO, FIM_VAL_CREDITO, DEC_VAL_CREDITO, INI_VAL_DESCONTO, FIM_VAL_DESCONTO,
                                DEC_VAL_DESCONTO, STATUS_CREDITO, INI_STATUS_CREDITO, FIM_STATUS_CREDITO, TRANSACAO,
                                INI_TRANSACAO, FIM_TRANSACAO, INI_EMPRESA, FIM_EMPRESA, DETALHE_DOCUMENTO, DETALHE_PARCELA,
                                DETALHE_DTA_CREDITO, DETALHE_VAL_CREDITO, DETALHE_VAL_DESCONTO, DETALHE_STATUS_CREDITO,
                                DETALHE_TRANSACAO, DETALHE_EMPRESA, DETALHE_NSU, ID_DETALHE_2, INI_NSU, FIM_NSU,
                                INI_DTA_EMISSAO, FIM_DTA_EMISSAO, FORMATO_DTA_EMISSAO, DETALHE_DTA_EMISSAO, STATUS_RESUMO_VENDA, 
                                INI_RESUMO_VENDA, FIM_RESUMO_VENDA, DETALHE_RESUMO_VENDA, INI_STATUS_RESUMO_VENDA,
                                FIM_STATUS_RESUMO_VENDA, DETALHE_STATUS_RESUMO_VENDA, INI_VALCRED_RESUMO_VENDA, FIM_VALCRED_RESUMO_VENDA,
                                DEC_VAL_CRED_RESUMO_VENDA, DETALHE_VALCRED_RESUMO_VENDA)

                        values (:Administradora, 
                                :Descricao, :IdDetalhe, :IniDetalhe, :FimDetalhe, :IniDocumento, :FimDocumento, :IniParcela,
                                :FimParcela, :IniDtaCredito, :FimDtaCredito, :FormatoDtaCredito, :IniValCredito,
                                :FimValCredito, :DecValCredito, :IniValDesconto, :FimValDesconto, :DecValDesconto,
                                :StatusCredito, :IniStatusCredito, :FimStatusCredito, :Transacao, :IniTransacao,    
                                :FimTransacao, :IniEmpresa, :FimEmpresa, :DetalheDocumento, :DetalheParcela, :DetalheDtaCredito,
                                :DetalheValCredito, :DetalheValDesconto, :DetalheStatusCredito, :DetalheTransacao,
                                :DetalheEmpresa, :DetalheNSU, :IdDetalhe2, :IniNSU, :FimNSU, :IniDtaEmissao, :FimDtaEmissao,
                                :FormatoDtaEmissao, :DetalheDtaEmissao, :StatusResumoVenda, :IniResumoVenda, :FimResumoVenda,
                                :DetalheResumoVenda, :IniStatusResumoVenda, :FimStatusResumoVenda, :DetalheStatusResumoVenda, :IniValcredResumoVenda,
                                :FimValcredResumoVenda, :DecValCredResumoVenda, :DetalheValcredResumoVenda)";

            // The model is the parameter source for every placeholder in the statement.
            DbContext.Execute(sql, layoutCartao);

            // Runs only after Execute returns, so if Execute throws, no log call is made. No prior
            // row exists, so the same model is passed as both the old and the new state. The 'I'
            // code sets this call apart from the 'A' and 'E' calls in the update and delete
            // methods.
            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "FIN_LAYOUT_CARTAO", layoutCartao.Administradora.ToString(), layoutCartao, layoutCartao);

        }

        /// <summary>
        /// Overwrites every column of the row stored under administradora with the values in
        /// layoutCartao. The SET list also assigns ADMINISTRADORA from the model, so the key can
        /// change. For example, a call with administradora 5 and a model holding 7 moves the row to
        /// 7, and the log entry is then keyed by 7.
        /// </summary>
        public void PutLayoutCartao(FinLayoutCartaoModel layoutCartao, int administradora)
        {
            // Read before the update: once Execute runs, the stored row holds the new values, so
            // this is the only point where the prior state for the log can be captured. It filters
            // by the argument, not by the model's key.
            var LayoutCartaoAntigo = DbContext.Obter<FinLayoutCartaoModel>($"{sqlAux} where ADMINISTRADORA = {administradora}");

            // The WHERE key is interpolated from the argument, so the statement targets the row as
            // stored even when the model carries a different ADMINISTRADORA.
            string sql = $@"update FIN_LAYOUT_CARTAO set  
                                ADMINISTRADORA = :Administradora,
                                DESCRICAO = :Descricao,
                                ID_DETALHE = :IdDetalhe,   
                                INI_DETALHE = :IniDetalhe,
                                FIM_DETALHE = :FimDetalhe,
                                INI_DOCUMENTO = :IniDocumento,
                                FIM_DOCUMENTO = :FimDocumento,
                                INI_PARCELA = :IniParcela,
                                FIM_PARCELA = :FimParcela,
                                INI_DTA_CREDITO = :IniDtaCredito,
                                FIM_DTA_CREDITO = :FimDtaCredito,
                                FORMATO_DTA_CREDITO = :FormatoDtaCredito,
                                INI_VAL_CREDITO = :IniValCredito,
                                FIM_VAL_CREDITO = :FimValCredito,
                                DEC_VAL_CREDITO = :DecValCredito,
                                INI_VAL_DESCONTO = :IniValDesconto,
                                FIM_VAL_DESCONTO = :FimValDesconto,
                                DEC_VAL_DESCONTO = :DecValDesconto,
                                STATUS_CREDITO = :StatusCredito,
                                INI_STATUS_CREDITO = :IniStatusCredito,
                                FIM_STATUS_CREDITO = :FimStatusCredito,
                                TRANSACAO = :Transacao,
                                INI_TRANSACAO = :IniTransacao,   
                                FIM_TRANSACAO = :FimTransacao,
                                INI_EMPRESA = :IniEmpresa,
                                FIM_EMPRESA = :FimEmpresa,
                                DETALHE_DOCUMENTO = :DetalheDocumento,
                                DETALHE_PARCELA = :DetalheParcela,
                                DETALHE_DTA_CREDITO = :DetalheDtaCredito,
                                DETALHE_VAL_CREDITO = :DetalheValCredito,
                                DETALHE_VAL_DESCONTO = :DetalheValDesconto,
                                DETALHE_STATUS_CREDITO = :DetalheStatusCredito,
                                DETALHE_TRANSACAO = :DetalheTransacao,
                                DETALHE_EMPRESA = :DetalheEmpresa,
                                DETALHE_NSU = :DetalheNSU,
                                ID_DETALHE_2 = :IdDetalhe2,
                                INI_NSU = :IniNSU,
                                FIM_NSU = :FimNSU,
                                INI_DTA_EMISSAO = :IniDtaEmissao,
                                FIM_DTA_EMISSAO = :FimDtaEmissao,
                                FORMATO_DTA_EMISSAO = :FormatoDtaEmissao,
                                DETALHE_DTA_EMISSAO = :DetalheDtaEmissao,
                                STATUS_RESUMO_VENDA = :StatusResumoVenda,
                                INI_RESUMO_VENDA = :IniResumoVenda,
                                FIM_RESUMO_VENDA = :FimResumoVenda,
                                DETALHE_RESUMO_VENDA = :DetalheResumoVenda,
                                INI_STATUS_RESUMO_VENDA = :IniStatusResumoVenda,
                                FIM_STATUS_RESUMO_VENDA = :FimStatusResumoVenda,
                                DETALHE_STATUS_RESUMO_VENDA = :DetalheStatusResumoVenda,
                                INI_VALCRED_RESUMO_VENDA = :IniValcredResumoVenda,
                                FIM_VALCRED_RESUMO_VENDA = :FimValcredResumoVenda,
                                DEC_VAL_CRED_RESUMO_VENDA = :DecValCredResumoVenda,
                                DETALHE_VALCRED_RESUMO_VENDA = :DetalheValcredResumoVenda                                                   
                                where ADMINISTRADORA = {administradora}";

            DbContext.Execute(sql, layoutCartao);

            // The row read before the update goes in as the old state and the incoming model as
            // the new one.
            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "FIN_LAYOUT_CARTAO", layoutCartao.Administradora.ToString(), LayoutCartaoAntigo, layoutCartao);

        }

        /// <summary>
        /// Removes the layout stored under administradora and logs the row as it was.
        /// </summary>
        public void DeleteLayoutCartao(int administradora)
        {
            // Must run before the delete below; afterwards the row is gone and there would be
            // nothing to log.
            var layoutCartao = DbContext.Obter<FinLayoutCartaoModel>($"{sqlAux} where ADMINISTRADORA = {administradora}");

            string sql = $"delete from FIN_LAYOUT_CARTAO where ADMINISTRADORA = {administradora}";

            DbContext.Execute(sql);

            // The removed row is passed as both states. The key is taken from the argument because
            // no model was supplied.
            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "FIN_LAYOUT_CARTAO", administradora.ToString(), layoutCartao, layoutCartao);

        }
    }
}
