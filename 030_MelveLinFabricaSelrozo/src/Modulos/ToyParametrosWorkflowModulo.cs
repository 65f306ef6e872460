/*
 * Reads and writes rows of TOY_PARAMETRO_WORKFLOW through the shared Conexao instance. Each row
 * holds four hour settings (HorasHot1, HorasHot2, HorasPedido, HorasBuscaResgate) keyed by
 * company, resale and family. PostParametrosWorkflow works as an upsert: it looks the row up by
 * its three key columns and passes to PutParametrosWorkflow when one exists, otherwise it inserts.
 * DuplicaParametrosWorkflow copies one set of hours to several families by reusing the same model
 * and calling PostParametrosWorkflow once per family.
 */
using System;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyParametrosWorkflowModulo
    {
        private const string SQL_FROM_PARAMETROS = @"select EMPRESA Empresa, 
                                                    REVENDA Revenda, 
                                                    FAMILIA Familia, 
                                                    HORAS_HOT1 HorasHot1, 
                                                    HORAS_HOT2 HorasHot2, 
                                                    HORAS_PEDIDO HorasPedido, 
                                                    HORAS_BUSCA_RESGATE HorasBuscaResgate
                                               from TOY_PARAMETRO_WORKFLOW ";

        public ToyParametrosWorkflowModel ObterParametrosWorkflow(int Empresa, int Revenda, int Familia)
        {
            // The aliases rename each column to the matching model property, so HORAS_HOT1 becomes
            // HorasHot1. The three key values are written into the statement text as numbers.
            string sqlParametrosWorkflow = $@"select EMPRESA Empresa, 
                                                    REVENDA Revenda, 
                                                    FAMILIA Familia, 
                                                    HORAS_HOT1 HorasHot1, 
                                                    HORAS_HOT2 HorasHot2, 
                                                    HORAS_PEDIDO HorasPedido, 
                                                    HORAS_BUSCA_RESGATE HorasBuscaResgate
                                               from TOY_PARAMETRO_WORKFLOW  where EMPRESA = {Empresa}   and REVENDA = {Revenda}   and FAMILIA = {Familia}";

            return Conexao.GetInstance().Obter<ToyParametrosWorkflowModel>(sqlParametrosWorkflow);
        }

        /// <summary>
        /// Applies the hours in pFiltro to every family listed in Familias, inserting or updating
        /// each one through PostParametrosWorkflow.
        /// </summary>
        public void DuplicaParametrosWorkflow(ToyParametrosWorkflowModel pFiltro, string Familias)
        {
            // The foreach converts each comma-separated entry to int. An entry of "3,7" gives
            // families 3 and then 7.
            foreach (int Familia in CNPUtils.SeparaCampos(Familias, ","))
            {
                // The caller's model is changed in place, so after the loop pFiltro.Familia holds
                // the last family in the list. An exception for one family ends the loop, and the
                // families after it are not processed.
                pFiltro.Familia = Familia;
                PostParametrosWorkflow(pFiltro);
            }
        }

        public void PostParametrosWorkflow(ToyParametrosWorkflowModel pFiltro)
        {
            try
            {
                string sqlParametrosWorkflow = $@"select EMPRESA Empresa, 
                                                    REVENDA Revenda, 
                                                    FAMILIA Familia, 
                                                    HORAS_HOT1 HorasHot1, 
                                                    HORAS_HOT2 HorasHot2, 
                                                    HORAS_PEDIDO HorasPedido, 
                                                    HORAS_BUSCA_RESGATE HorasBuscaResgate
                                               from TOY_PARAMETRO_WORKFLOW  where EMPRESA = {pFiltro.Empresa}   and REVENDA = {pFiltro.Revenda}   and FAMILIA = {pFiltro.Familia}";

                // The row count of the first table decides between update and insert for this
                // company, resale and family.
                DataSet ds = Conexao.GetInstance().GetData(sqlParametrosWorkflow);
                if (ds.Tables[0].Rows.Count > 0)
                    PutParametrosWorkflow(pFiltro);
                else
                {
                    string sqlInsertTOY_PARAMETRO_WORKFLOW = @"insert into TOY_PARAMETRO_WORKFLOW 
                        ( EMPRESA, REVENDA, FAMILIA, HORAS_HOT1, HORAS_HOT2, HORAS_PEDIDO, HORAS_BUSCA_RESGATE) values 
                        (:Empresa, :Revenda, :Familia, :HorasHot1, :HorasHot2, :HorasPedido, :HorasBuscaResgate)";

                    // The :Empresa through :HorasBuscaResgate placeholders take their values from
                    // the pFiltro properties of the same names.
                    Conexao.GetInstance().Execute(sqlInsertTOY_PARAMETRO_WORKFLOW, pFiltro);
                }
            }
            catch (Exception ex)
            {
                // A failure on the update path already carries the update message from
                // PutParametrosWorkflow, so it reaches the caller with both prefixes. Only
                // ex.Message is kept in the new exception.
                throw new Exception("Falha ao inserir na tabela TOY_PARAMETRO_WORKFLOW. " + ex.Message);
            }
        }

        public void PutParametrosWorkflow(ToyParametrosWorkflowModel pFiltro)
        {
            try
            {
                // Only the four hour columns change, and the key columns just select the row. An
                // update that matches no row changes nothing.
                string sqlTOY_PARAMETRO_WORKFLOW = @"update TOY_PARAMETRO_WORKFLOW set HORAS_HOT1 = :HorasHot1, 
                                                                  HORAS_HOT2 = :HorasHot2, 
                                                                  HORAS_PEDIDO = :HorasPedido, 
                                                                  HORAS_BUSCA_RESGATE = :HorasBuscaResgate
                                 where EMPRESA = :Empresa 
                                   and REVENDA = :Revenda 
                                   and FAMILIA = :Familia";

                Conexao.GetInstance().Execute(sqlTOY_PARAMETRO_WORKFLOW, pFiltro);
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao atualizar na tabela TOY_PARAMETRO_WORKFLOW. " + ex.Message);
            }
        }
    }
}
