/*
 * Keeps one GER_FILA_PARAMETRO row per company and branch pair, holding the report folder, the
 * active flag, the user notification flag and the run period for the queue. Atualiza is the only
 * public write: it checks ExisteRegistro and then runs the private Altera or Insere. Both of those
 * first pass the model through VerificaValores. Each single-value getter reads one column for the
 * pair and turns it into a usable answer: the period falls back to a default, and any flag value
 * other than "S" counts as false.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos
{
    public class GerFilaParametroModulo : BaseModulo
    {
        /// <summary>
        /// Period used when none is stored or a zero or negative value is read; for example, a
        /// stored 0 or null becomes 5.
        /// </summary>
        const int PERIODO_EXECUCAO_DEFAULT = 5;
        public GerFilaParametroModulo() : this(null)
        {
        }

        public GerFilaParametroModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public GerFilaParametroModel Obter(int pEmpresa, int pRevenda)
        {
            var sql = @"Select  EMPRESA Empresa,
                                    REVENDA Revenda,
                                    PASTA_RELATORIO PastaRelatorio,
                                    ATIVO Ativo,
                                    NOTIFICA_USUARIO NotificaUsuario,
                                    PERIODO_EXECUCAO PeriodoExecucao
                            From GER_FILA_PARAMETRO 
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda";

            return DbContext.Obter<GerFilaParametroModel>(sql, new { Empresa = pEmpresa, Revenda = pRevenda });
        }

        /// <summary>
        /// Private; reached only from Atualiza after it has found no row for the pair.
        /// </summary>
        void Insere(GerFilaParametroModel model)
        {
            VerificaValores(ref model);

            var sql = @"Insert into GER_FILA_PARAMETRO
                                (EMPRESA,
                                REVENDA,
                                PASTA_RELATORIO,
                                ATIVO,
                                NOTIFICA_USUARIO,
                                PERIODO_EXECUCAO)
                            Values
                                (:Empresa,
                                :Revenda,
                                :PastaRelatorio,
                                :Ativo,
                                :NotificaUsuario,
                                :PeriodoExecucao)";

            DbContext.Execute(sql, model);
        }

        void Altera(GerFilaParametroModel model)
        {
            VerificaValores(ref model);

            // Only the non-key columns are set; EMPRESA and REVENDA identify the row and stay
            // unchanged.
            var sql = @"Update GER_FILA_PARAMETRO Set
                                PASTA_RELATORIO = :PastaRelatorio,
                                ATIVO = :Ativo,
                                NOTIFICA_USUARIO = :NotificaUsuario,
                                PERIODO_EXECUCAO = :PeriodoExecucao
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda";

            DbContext.Execute(sql, model);
        }

        /// <summary>
        /// Fills a missing or zero period with the default and rejects an empty report folder with
        /// a BeltaroException carrying 412, so nothing is written in that case; the model is
        /// changed in place before the caller sends it to the database.
        /// </summary>
        private void VerificaValores(ref GerFilaParametroModel model)
        {
            if (model.PeriodoExecucao.GetValueOrDefault(0) == 0)
                model.PeriodoExecucao = PERIODO_EXECUCAO_DEFAULT;

            if (string.IsNullOrEmpty(model.PastaRelatorio))
                throw new BeltaroException("Necessário informar a pasta do relatório", null, 412);
        }

        /// <summary>
        /// Update-or-insert: an existing pair is updated, otherwise a new row is inserted; the
        /// existence check and the write run as separate statements.
        /// </summary>
        public void Atualiza(GerFilaParametroModel model)
        {
            if (ExisteRegistro(model.Empresa, model.Revenda))
                Altera(model);
            else
                Insere(model);
        }

        public bool ExisteRegistro(int pEmpresa, int pRevenda)
        {
            // Delegates to the BaseModulo overload, passing the table name, the filter text and
            // its parameters.
            return base.ExisteRegistro("GER_FILA_PARAMETRO", "EMPRESA = :Empresa and REVENDA = :Revenda", new
            {
                Empresa = pEmpresa,
                Revenda = pRevenda
            });
        }

        public string ObterDiretorioArmazenamento(int pEmpresa, int pRevenda)
        {
            var sql = "Select PASTA_RELATORIO From GER_FILA_PARAMETRO Where EMPRESA = :Empresa and REVENDA = :Revenda";

            return DbContext.ObterScalar<string>(sql, new
            {
                Empresa = pEmpresa,
                Revenda = pRevenda
            });
        }

        public int ObterPeriodoExecucao(int pEmpresa, int pRevenda)
        {
            var sql = "Select PERIODO_EXECUCAO From GER_FILA_PARAMETRO Where EMPRESA = :Empresa and REVENDA = :Revenda";

            var periodo = DbContext.ObterScalar<int>(sql, new
            {
                Empresa = pEmpresa,
                Revenda = pRevenda
            });

            // A value of 0 or less is replaced by the default, so -3 or 0 gives 5, while 10 stays
            // 10.
            return periodo <= 0 ? PERIODO_EXECUCAO_DEFAULT : periodo;
        }

        public bool UtilizaGerenciador(int pEmpresa, int pRevenda)
        {
            var sql = "Select ATIVO From GER_FILA_PARAMETRO Where EMPRESA = :Empresa and REVENDA = :Revenda";

            // True only for an exact "S"; any other value, such as "N" or a lowercase "s", gives
            // false.
            return DbContext.ObterScalar<string>(sql, new
            {
                Empresa = pEmpresa,
                Revenda = pRevenda
            }) == "S";
        }

        public bool NotificaUsuario(int pEmpresa, int pRevenda)
        {
            var sql = "Select NOTIFICA_USUARIO From GER_FILA_PARAMETRO Where EMPRESA = :Empresa and REVENDA = :Revenda";

            // Same rule as UtilizaGerenciador, applied to the notification flag.
            return DbContext.ObterScalar<string>(sql, new
            {
                Empresa = pEmpresa,
                Revenda = pRevenda
            }) == "S";
        }
    }
}
