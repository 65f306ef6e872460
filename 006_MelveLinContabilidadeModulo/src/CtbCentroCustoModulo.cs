/*
 * Manages cost centres in CTB_CENTRO_CUSTO and their links to departments in CTB_REL_CCUSTO_DEPTO,
 * and builds a picker definition for the BuscaSelRegistro base. Every query goes through
 * Conexao.GetInstance(). Most values are concatenated into the SQL, while the two description
 * fields bind by name from the model. Post, Put and Delete each write a change log through
 * FuncoesGerais with codes "I", "A" and "E", a key of the form "empresa-revenda-centro", and a
 * before and after model. Delete clears the department links before it reads and removes the
 * centre. PostDepartamentos uses GetDepartamentos to decide which links to clear before
 * reinserting.
 */
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Contabilidade.Modulo
{
    public class CtbCentroCustoModulo : BuscaSelRegistro
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// Overwritten by every GetDepartamentos call, so it holds only the last result read by
        /// this instance.
        /// </summary>
        private DataSet dataSet = new DataSet();

        /// <summary>
        /// Together with Revenda, this is the filter SelRegistroCentroCusto reads from the instance
        /// passed to it.
        /// </summary>
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        private static string GetSelectString()
        {
            // The camelCase aliases match the CtbCentroCustoModel properties, including
            // CENTRO_CUSTO_TERCEIROS aliased to desCentroCustoTerceiros. The trailing space lets
            // callers append a where clause directly.
            return @"select EMPRESA as empresa,
                            REVENDA as revenda, 
                            CENTRO_CUSTO as centroCusto, 
                            CENTRO_SUPERIOR as centroSuperior, 
                            DES_CENTRO_CUSTO as desCentroCusto,
                            INATIVO_CONSULTAS as inativoConsultas, 
                            IDENTIFICACAO as identificacao, 
                            GERA_RESULTADO as geraResultado,
                            CENTRO_CUSTO_TERCEIROS as desCentroCustoTerceiros
                       from CTB_CENTRO_CUSTO ";
        }

        public List<CtbCentroCustoModel> GetLista(int Empresa, int Revenda)
        {
            var sql = @$"{GetSelectString()} where EMPRESA = {Empresa} and REVENDA = {Revenda} order by CENTRO_CUSTO";
            return Conexao.GetInstance().ObterLista<CtbCentroCustoModel>(sql);
        }

        public List<DepartamentoPorCusto>Get(int empresa, int revenda, int centroCusto)
        {
            // Returns the departments linked to one cost centre, as department and centre pairs.
            string sql = @$"select DEPARTAMENTO as Departamento, CENTRO_CUSTO as CentroCusto from CTB_REL_CCUSTO_DEPTO where EMPRESA = {empresa} and REVENDA = {revenda} and CENTRO_CUSTO = {centroCusto}";

            return Conexao.GetInstance().ObterLista<DepartamentoPorCusto>(sql);
        }


        public ListaDepartamentos[] GetDepartamentos(int Empresa, int Revenda)
        {
            // A department with a null INATIVO_CONSULTAS counts as active through the coalesce to
            // 'N'. Only 'S' excludes it.
            var sql = " select DEPARTAMENTO, NOME " +
                      "  from GER_DEPARTAMENTO " +
                      " where EMPRESA = " + Empresa +
                      "   and REVENDA = " + Revenda +
                      "   and coalesce(INATIVO_CONSULTAS,'N') <> 'S'" +
                      " order by DEPARTAMENTO ";

            dataSet = Conexao.GetInstance().GetData(sql);

            // The array is sized to the row count, so an empty result gives a zero-length array.
            // int.Parse throws if a DEPARTAMENTO value is not integer text.
            ListaDepartamentos[] ListaDepartamentos = new ListaDepartamentos[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                ListaDepartamentos[i] = new ListaDepartamentos();
                ListaDepartamentos[i].departamento = int.Parse(dataSet.Tables[0].Rows[i]["DEPARTAMENTO"].ToString());
                ListaDepartamentos[i].nome = dataSet.Tables[0].Rows[i]["NOME"].ToString();
            }

            return ListaDepartamentos;
        }

        public void Post(CtbCentroCustoModel custoModel)
        {
            // The numeric and flag fields are written into the text, while :desCentroCusto and
            // :desCentroCustoTerceiros bind from custoModel when Execute runs.
            var sql = "insert into CTB_CENTRO_CUSTO (EMPRESA, REVENDA, CENTRO_CUSTO, CENTRO_SUPERIOR, DES_CENTRO_CUSTO, INATIVO_CONSULTAS, IDENTIFICACAO, GERA_RESULTADO, CENTRO_CUSTO_TERCEIROS) " +
                      "values(" +
                      custoModel.empresa + "," +
                      custoModel.revenda + "," +
                      custoModel.centroCusto + "," +
                      custoModel.centroSuperior.NumberToString() + ",:desCentroCusto," +
                      custoModel.inativoConsultas.CharToString() + "," +
                      custoModel.identificacao.CharToString() + "," +
                      custoModel.geraResultado.CharToString() + ",:desCentroCustoTerceiros)";

            Conexao.GetInstance().Execute(sql, custoModel);

            // There is no earlier row on insert, so the same model is logged as both the before
            // and after state.
            _funcoesGerais.GravaLogAlteracao(custoModel.empresa, custoModel.revenda, "I", "CTB_CENTRO_CUSTO", $"{custoModel.empresa}-{custoModel.revenda}-{custoModel.centroCusto}", custoModel, custoModel);
        }


        /// <summary>
        /// Two passes. The first deletes links from this centre to every active department of the
        /// company and branch; links to inactive departments survive it. The second, for each
        /// selected department, deletes that department's links to any centre and then inserts its
        /// link to depto.centroCusto. Each selected department ends up tied to only this centre.
        /// Example: selecting [3, 5] for centre 10 while 3 is linked to 7 removes 3→7 and leaves
        /// 3→10 and 5→10. An empty selection only clears links.
        /// </summary>
        public void PostDepartamentos(Departamentos depto)
        {
            ListaDepartamentos[] listaDepartamento = GetDepartamentos(depto.empresa, depto.revenda);

            if (listaDepartamento.Length > 0)
            {
                foreach (var item in listaDepartamento)
                {
                    string query = $@"DELETE FROM CTB_REL_CCUSTO_DEPTO where EMPRESA = {depto.empresa} AND REVENDA = {depto.revenda} AND DEPARTAMENTO = {item.departamento} AND CENTRO_CUSTO = {depto.centroCusto}";

                    Conexao.GetInstance().ManipulasiData(query);
                }
            }
            for (int i = 0; i < depto.departamento.Length; i++)
            {
                string sql = $@"DELETE FROM CTB_REL_CCUSTO_DEPTO WHERE EMPRESA = {depto.empresa} AND REVENDA = {depto.revenda} AND DEPARTAMENTO = {depto.departamento[i]}";
                Conexao.GetInstance().ManipulasiData(sql);

                // The department number is written into the text, and the company, branch and
                // centre bind from depto by name.
                var inserirCentroCusto = $@"insert into CTB_REL_CCUSTO_DEPTO (EMPRESA, REVENDA, DEPARTAMENTO, CENTRO_CUSTO) values (:empresa, :revenda, {depto.departamento[i]}, :centroCusto)";

                Conexao.GetInstance().Execute(inserirCentroCusto, depto);
            }
        }

        /// <summary>
        /// The old row is read by CentroCustoOriginal before the update so the log gets the before
        /// image. The update can change CENTRO_CUSTO itself, and the log key uses the new code.
        /// </summary>
        public void Put(CtbCentroCustoModel custoModel, int CentroCustoOriginal)
        {
            var modelAntigo = Conexao.GetInstance().Obter<CtbCentroCustoModel>(@$"{GetSelectString()} where EMPRESA = {custoModel.empresa} and REVENDA = {custoModel.revenda} and CENTRO_CUSTO = {CentroCustoOriginal}");

            var sql = "update CTB_CENTRO_CUSTO set " +
                      " CENTRO_CUSTO =" + custoModel.centroCusto +
                      ", CENTRO_SUPERIOR =" + custoModel.centroSuperior.NumberToString() +
                      ", DES_CENTRO_CUSTO = :desCentroCusto" +
                      ", INATIVO_CONSULTAS =" + custoModel.inativoConsultas.CharToString() +
                      ", IDENTIFICACAO =" + custoModel.identificacao.CharToString() +
                      ", GERA_RESULTADO =" + custoModel.geraResultado.CharToString() +
                      ", CENTRO_CUSTO_TERCEIROS = :desCentroCustoTerceiros" +
                      " where EMPRESA =" + custoModel.empresa +
                      " and REVENDA =" + custoModel.revenda +
                      " and CENTRO_CUSTO = '" + CentroCustoOriginal + "'";

            Conexao.GetInstance().Execute(sql, custoModel);

            _funcoesGerais.GravaLogAlteracao(custoModel.empresa, custoModel.revenda, "A", "CTB_CENTRO_CUSTO", $"{custoModel.empresa}-{custoModel.revenda}-{custoModel.centroCusto}", modelAntigo, custoModel);
        }

        public void Delete(int Empresa, int Revenda, int CentroCusto)
        {
            // Links go first so that none remain that point at the deleted centre.
            DeletaDepartamentosCentroCusto(Empresa, Revenda, CentroCusto);

            // Read before the delete, because afterwards the row is gone. This model is logged as
            // both the before and after state.
            var modelAntigo = Conexao.GetInstance().Obter<CtbCentroCustoModel>(@$"{GetSelectString()} where EMPRESA = {Empresa} and REVENDA = {Revenda} and CENTRO_CUSTO = {CentroCusto}");

            var sql = "delete from CTB_CENTRO_CUSTO " +
                      "where EMPRESA =" + Empresa +
                      " and REVENDA =" + Revenda +
                      " and CENTRO_CUSTO =" + CentroCusto;

            Conexao.GetInstance().ManipulasiData(sql);
            _funcoesGerais.GravaLogAlteracao(Empresa, Revenda, "E", "CTB_CENTRO_CUSTO", $"{Empresa}-{Revenda}-{CentroCusto}", modelAntigo, modelAntigo);
        }

        private void DeletaDepartamentosCentroCusto(int empresa, int revenda, int centroCusto)
        {
            Conexao.GetInstance().ManipulasiData(@$"delete from CTB_REL_CCUSTO_DEPTO
                                                          where EMPRESA = {empresa}
                                                            and REVENDA = {revenda}
                                                            and CENTRO_CUSTO = {centroCusto}");
        }

        /// <summary>
        /// Builds a picker over the company's cost centres, ordered by code. It uses the numeric
        /// key column Codigo with Descricao as the description, and takes the preselected values
        /// and the Empresa and Revenda filter from pFiltro.
        /// </summary>
        public static SelRegistro SelRegistroCentroCusto(CtbCentroCustoModulo pFiltro, bool fMultiplaEscolha = false)
        {
            var selRegistro = new SelRegistro();

            selRegistro.fCampoChave = "Codigo";
            selRegistro.fChaveTipoString = false;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.Colunas = new[] { "Codigo", "Descricao" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = fMultiplaEscolha;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.fCampoDescricao = "Descricao";
            selRegistro.fCommandText = $@"select CENTRO_CUSTO Codigo, DES_CENTRO_CUSTO Descricao from CTB_CENTRO_CUSTO where EMPRESA = {pFiltro.Empresa} AND REVENDA = {pFiltro.Revenda} order by CENTRO_CUSTO";
            return selRegistro;
        }
    }
}
