/*
 * Reads the service color table VWB_CORES_SERVICO in three shapes: one row mapped to
 * VwbCoresServicoModel, every row as a list, or a SelRegistro selection component filled with ids
 * and descriptions. The two query methods share one SELECT whose aliases match the model's
 * property names, and they run it through DbContext with an optional caller transaction. The
 * selector method sets its SelRegistro fields first and calls execute last.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.VW.Modulo
{
    using System.Collections.Generic;
    using System.Data;
    using Infra.Modulos;
    using DTO.Models.Fabrica.VW;

    public class VwbCoresServicoModulo : BaseModulo
    {
        /// <summary>
        /// Método responsável por retornar cores VW
        /// </summary>
        public VwbCoresServicoModel RetornaCoresVw(IDbTransaction transaction = null)
        {
            var sql = @"SELECT ID Id,
                                                                        DESCRICAO Descricao,
                                                                        RED Red,
                                                                        BLUE Blue,
                                                                        GREEN Green
                                                                   from VWB_CORES_SERVICO";

            // The SQL has no WHERE clause and the empty anonymous object binds no parameters, so
            // the query itself selects every row.
            return DbContext.Obter<VwbCoresServicoModel>(sql, new { }, transaction);
        }

        /// <summary>
        /// Método responsável por retornar cores VW
        /// </summary>
        public List<VwbCoresServicoModel> RetornaListaCoresVw(IDbTransaction transaction = null)
        {
            var sql = @"SELECT ID Id,
                                                                        DESCRICAO Descricao,
                                                                        RED Red,
                                                                        BLUE Blue,
                                                                        GREEN Green
                                                                   from VWB_CORES_SERVICO";

            return DbContext.ObterLista<VwbCoresServicoModel>(sql, new { }, transaction);
        }

        /// <summary>
        /// Offers a single-choice pick over the table's ID and DESCRICAO, sorted by description.
        /// </summary>
        public SelRegistro SelRegistroVeiculosCliente()
        {
            var cmd =
                "SELECT ID, DESCRICAO FROM VWB_CORES_SERVICO ORDER BY DESCRICAO";

            var s = new SelRegistro();
            s.fChaveTipoString = false;
            s.fCampoChave = "Código";
            s.fCaption = "Tipo de Solicitação";
            s.fSeparadorCampo = ".";
            s.fSeparadorRegistro = ",";
            s.fCommandText = cmd;
            s.Colunas = new[] { "Código", "Descrição" };
            s.fIndice = 0;
            s.fMultiplaEscolha = false;
            // execute runs after every field is set, so any new setting must be assigned above
            // this call.
            s.execute();
            return s;
        }
    }

}
