/*
 * Reads and changes rows of the FIN_GRUPO table, each identified by EMPRESA, REVENDA and GRUPO,
 * through the inherited DbContext. Reads share the SELECT from GetSelectString, which aliases
 * columns to FinGrupoModel property names so rows map onto the model. Each insert, update or
 * delete is followed by a GravaLogAlteracao call carrying an operation code ("I", "A" or "E"), a
 * key string such as "1-2-5" and before/after records. Update and delete read the existing row
 * before writing so the log can hold its prior state. The class also checks whether a key exists,
 * runs a paged search and builds a SelRegistro lookup component.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;

namespace MelveLin.Financeiro.Modulos
{
    public class FinGrupoModulo : BaseModulo
    {
        /// <summary>
        /// Used only to write a change log entry after each write.
        /// </summary>
        readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Returns every group for one EMPRESA/REVENDA pair, ordered by GRUPO. For example, empresa
        /// 1 and revenda 2 append " where EMPRESA = 1 and REVENDA = 2 order by GRUPO" to the base
        /// SELECT.
        /// </summary>
        public List<FinGrupoModel> GetFinGrupo(int empresa, int revenda)
        {
            var sqlFiltro = string.Concat(GetSelectString(), $" where EMPRESA = {empresa} and REVENDA = {revenda} order by GRUPO");

            var listFinGrupo = DbContext.ObterLista<FinGrupoModel>(sqlFiltro);

            return listFinGrupo;
        }
        /// <summary>
        /// The aliases must match FinGrupoModel property names for mapping to work. The string ends
        /// without a WHERE, so callers append their own filter.
        /// </summary>
        private static string GetSelectString()
        {
            return @"SELECT 
                            EMPRESA as Empresa,
                            REVENDA as Revenda,
                            GRUPO as Grupo,
                            DES_GRUPO as DesGrupo
                       FROM FIN_GRUPO";
        }

        /// <summary>
        /// Each :Name parameter is filled from the model property of the same name. The log gets
        /// the model as both before and after, because no earlier row exists.
        /// </summary>
        public void PostFinGrupo(FinGrupoModel model)
        {
            var sqlFiltro = @"insert into FIN_GRUPO 
                                     ( EMPRESA , REVENDA , GRUPO , DES_GRUPO )
                                    values
                                     (:Empresa, :Revenda, :Grupo, :DesGrupo)";
            DbContext.Execute(sqlFiltro, model);
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "FIN_GRUPO", $"{model.Empresa}-{model.Revenda}-{model.Grupo}", model, model);

        }
        /// <summary>
        /// The WHERE uses the old key from the arguments, while SET can change GRUPO. The before
        /// record is therefore read first, and the log key uses the model's values. For example,
        /// group 5 renamed to 7 under 1/2 is logged as "1-2-7".
        /// </summary>
        public void PutFinGrupo(FinGrupoModel model, int empresa, int revenda, int grupo)
        {
            var registroAntes = DbContext.Obter<FinGrupoModel>(GetSelectString() +
                                                        " where EMPRESA = " + empresa + $" and REVENDA = {revenda} and GRUPO = {grupo}");

            var sqlFiltro = $@"update FIN_GRUPO set
                                     GRUPO = :Grupo,
                                     DES_GRUPO = :DesGrupo
                                    where
                                     EMPRESA = {empresa} and
                                     REVENDA = {revenda} and
                                     GRUPO = {grupo}";
            DbContext.Execute(sqlFiltro, model);
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "FIN_GRUPO", $"{model.Empresa}-{model.Revenda}-{model.Grupo}", registroAntes, model);

        }

        /// <summary>
        /// The row is read before the delete so its content can be logged. It is passed as both
        /// before and after, since nothing remains afterward.
        /// </summary>
        public void DeleteFinGrupo(int empresa, int revenda, int grupo)
        {
            var registroAntes = DbContext.Obter<FinGrupoModel>(GetSelectString() +
                                                        " where EMPRESA = " + empresa + $" and REVENDA = {revenda} and GRUPO = {grupo}");
            var sqlFiltro = $@"delete from FIN_GRUPO where EMPRESA = {empresa} and REVENDA = {revenda} and GRUPO = {grupo}";
            DbContext.Execute(sqlFiltro);
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "FIN_GRUPO", $"{empresa}-{revenda}-{grupo}", registroAntes, registroAntes);

        }

        /// <summary>
        /// The query selects the literal 1 for a matching row, so the result is true when a row
        /// with that key is found.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, int grupo)
        {
            return DbContext.ObterScalar<int>(@$"select 1 from FIN_GRUPO where EMPRESA = {empresa} and REVENDA = {revenda} and GRUPO = {grupo}") == 1;
        }

        /// <summary>
        /// Only EMPRESA and REVENDA are fixed here, as bound parameters. Paging and the rest of the
        /// query handling go to SQLPaginationExecute, which receives G.DES_GRUPO as a column
        /// argument.
        /// </summary>
        public SQLPaginacaoResultado<ObterGruposPaginadoResult> SelecionaGrupos(SQLPaginacaoRequest<ObterGruposFilterRequestModel, FiltroSelRegistrosModel> request)
        {

            var strSqlBase = @"SELECT G.GRUPO Grupo, G.DES_GRUPO DesGrupo 
							FROM FIN_GRUPO G
							WHERE G.EMPRESA = :Empresa AND G.REVENDA = :Revenda ";

            return new SQLPaginacao().SQLPaginationExecute<ObterGruposFilterRequestModel, FiltroSelRegistrosModel, ObterGruposPaginadoResult>(request, strSqlBase.ToString(), true, "G.DES_GRUPO", false, null);
        }

        /// <summary>
        /// Sets up a SelRegistro over this pair's groups: "Grupo" is the key column, and the key is
        /// numeric because fChaveTipoString is false. "." separates fields and "," separates
        /// records. request.Selecionados is passed as the preselection, and execute() runs the
        /// query before the component is returned.
        /// </summary>
        public SelRegistro SelRegistroFinGrupo(SelRegistroFinGrupoModel request, bool multiplaEscolha = false)
        {
            var selectStringCmd = $@"SELECT GRUPO, 
                                              DES_GRUPO
                                         FROM FIN_GRUPO
                                        WHERE EMPRESA = {request.Empresa} 
                                          AND REVENDA = {request.Revenda}
                                            ORDER BY GRUPO";

            var componenteBusca = new SelRegistro();
            componenteBusca.fCampoChave = "Grupo";
            componenteBusca.fChaveTipoString = false;
            componenteBusca.fCampoDescricao = "Descrição";
            componenteBusca.fSeparadorCampo = ".";
            componenteBusca.fSeparadorRegistro = ",";
            componenteBusca.Colunas = new string[] { "Grupo", "Descrição" };
            componenteBusca.fCommandText = selectStringCmd;
            componenteBusca.fMultiplaEscolha = multiplaEscolha;
            componenteBusca.fSelecionados = request.Selecionados;
            componenteBusca.execute();
            return componenteBusca;
        }


    }
}
