/*
 * Reads and maintains GER_INSCR_ESTADUAL_ST rows, keyed by empresa, revenda and UF. Get lists one
 * empresa and revenda's rows through FuncoesGerais. Post, Put and Delete write through DbContext
 * and then call GravaLogAlteracao with the row before and after the change, and VerificaBanco
 * tells whether a UF is already used. Put and Delete first load the current row with the shared
 * select string so the log gets the old values. That read must come before the write, since
 * afterwards the old row has changed or is gone.
 */
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System.Data;
using System.Linq;

namespace MelveLin.Modulos.Geral.Cadastro
{
    /// <summary>
    /// Metodos usados na tela de Manutenção de Inscrição Estadual Subs. Tributária Estado.
    /// </summary>
    public class ManInscricaoEstadualSubsTributariaEstadoModulo : BaseModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Retorna um select padrão utilizado nos métodos do <see cref="ManInscricaoEstadualSubsTributariaEstadoModulo" />.
        /// </summary>
        private static string GetSelectString()
        {
            // The column aliases match the property names of
            // ManInscricaoEstadualSubsTributariaEstadoModels (empresa, revenda, UF,
            // inscricaoEstadualST), so DbContext.Obter can fill the model. The trailing space lets
            // callers append a where clause directly.
            return $@"select EMPRESA as empresa,
                            REVENDA as revenda,
                            UF as UF,
                            INSCRICAO_ESTADUAL_ST as inscricaoEstadualST
                       from GER_INSCR_ESTADUAL_ST ";
        }

        /// <summary>
        /// Metodo responsável por retornar um <see cref="DataSet"/> com a lista de Inscrição Estadual Subs. Tributária Estado da Empresa e Revenda informada.
        /// </summary>
        /// <param name="Empresa">Empresa a ser pesquisada na manutenção.</param>
        /// <param name="Revenda">Revenda a ser pesquisada na manutenção.</param>
        /// <returns>Retorna um <see cref="DataSet"/> com a lista de Inscrição Estadual Subs. Tributária Estado da Empresa e Revenda informada.</returns>
        public DataSet Get(int Empresa, int Revenda)
        {
            // Results are ordered by UF. Empresa and revenda are ints, so their text in the filter
            // is always a plain number.
            return new FuncoesGerais().BuscaParametros(new string[] { "EMPRESA", "REVENDA", "UF", "INSCRICAO_ESTADUAL_ST" }, "GER_INSCR_ESTADUAL_ST", new string[] { " EMPRESA =" + Empresa.ToString() +
                                                                                                                                                                       " AND REVENDA =" + Revenda.ToString() + " order by UF" });
        }

        /// <summary>
        /// Metodo responsável por inserir uma Inscrição Estadual Subs. Tributária Estado no banco de dados e gerar o log de inclusão.
        /// </summary>
        /// <param name="model">Entidade com os dados preenchidos pelo usuario.</param>
        public void Post(ManInscricaoEstadualSubsTributariaEstadoModels model)
        {
            string sql = @"insert into GER_INSCR_ESTADUAL_ST (EMPRESA,
                                                              REVENDA,
                                                              UF,
                                                              INSCRICAO_ESTADUAL_ST)
                                                      values (:empresa,
                                                              :revenda,
                                                              :UF,
                                                              :inscricaoEstadualST)";
            // Each :name placeholder is filled from the model property of the same name.
            DbContext.Execute(sql, model);

            // "I" marks an insertion. The model is passed as both the old and the new record, and
            // the log key joins empresa, revenda and UF, e.g. "1-2-SP".
            _funcoesGerais.GravaLogAlteracao(model.empresa, model.revenda, "I", "GER_INSCR_ESTADUAL_ST", $"{model.empresa}-{model.revenda}-{model.UF}", model, model);
        }

        /// <summary>
        /// Metodo responsável por atualizar uma Inscrição Estadual Subs. Tributária Estado no banco de dados e gerar o log de alteração.
        /// </summary>
        /// <param name="model">Entidade com os dados preenchidos pelo usuario.</param>
        /// <param name="ufOriginal">Código da Inscrição Estadual Subs. Tributária Estado original</param>
        public void Put(ManInscricaoEstadualSubsTributariaEstadoModels model, string ufOriginal)
        {
            // The row is looked up by ufOriginal because this update may change the UF itself;
            // moving from "SP" to "RJ" reads the "SP" row here.
            ManInscricaoEstadualSubsTributariaEstadoModels source = DbContext.Obter<ManInscricaoEstadualSubsTributariaEstadoModels>($"{GetSelectString()} where EMPRESA = {model.empresa} and REVENDA = {model.revenda} and UF = :uf", new { uf = ufOriginal });

            string sql = @"update GER_INSCR_ESTADUAL_ST
                               set UF = :UF,
                                   INSCRICAO_ESTADUAL_ST = :inscricaoEstadualST
                             where EMPRESA = :empresa
                               and REVENDA = :revenda
                               and UF = :ufOriginal";
            // An anonymous object is used because ufOriginal is not a model property; its property
            // names match the placeholders.
            DbContext.Execute(sql, new { model.UF, model.inscricaoEstadualST, model.empresa, model.revenda, ufOriginal });

            // "A" marks an alteration. The key uses the new UF, while source keeps the values read
            // before the update.
            _funcoesGerais.GravaLogAlteracao(model.empresa, model.revenda, "A", "GER_INSCR_ESTADUAL_ST", $"{model.empresa}-{model.revenda}-{model.UF}", source, model);
        }

        /// <summary>
        /// Metodo responsável por excluir uma Inscrição Estadual Subs. Tributária Estado no banco de dados e gerar o log de exclusão.
        /// </summary>
        /// <param name="empresa">Empresa da Inscrição Estadual Subs. Tributária Estado a ser excluído.</param>
        /// <param name="revenda">Revenda da Inscrição Estadual Subs. Tributária Estado a ser excluído.</param>
        /// <param name="uf">UF da Inscrição Estadual Subs. Tributária Estado a ser excluída.</param>
        public void Delete(int empresa, int revenda, string uf)
        {
            // Read before deleting, since the row no longer exists afterwards and its values are
            // needed for the log.
            ManInscricaoEstadualSubsTributariaEstadoModels source = DbContext.Obter<ManInscricaoEstadualSubsTributariaEstadoModels>($"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} and UF = :uf", new { uf });

            string sql = $@"delete from GER_INSCR_ESTADUAL_ST
                                  where EMPRESA = {empresa}
                                    and REVENDA = {revenda}
                                    and UF = :uf";
            DbContext.Execute(sql, new { uf });

            // "E" marks an exclusion; the deleted row is passed as both the old and the new
            // record.
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "GER_INSCR_ESTADUAL_ST", $"{empresa}-{revenda}-{uf}", source, source);
        }

        /// <summary>
        /// Método responsável por verificar se já existe no banco algum valor com o UF informado.
        /// </summary>
        /// <param name="empresa">Empresa.</param>
        /// <param name="revenda">Revenda.</param>
        /// <param name="uf">UF a ser verificada.</param>
        /// <returns>Retorna true caso já exista o valor, caso contrário retorna false.</returns>
        public bool VerificaBanco(int empresa, int revenda, string uf)
        {
            string sql = $"select 1 from GER_INSCR_ESTADUAL_ST where EMPRESA = {empresa} and REVENDA = {revenda} and UF = :uf";
            // True only when the query returns 1, i.e. a row with this empresa, revenda and UF
            // already exists.
            return DbContext.ObterScalar<int>(sql, new { uf }) == 1;
        }
    }
}
