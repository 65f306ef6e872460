/*
 * Reads and reassigns the attendance desk of sellers in one company and branch. GetVendedoresMesa
 * lists active sellers whose function is 'V' and whose department is identified 'V', ordered by
 * seller code. PutVendedoresMesa writes a new desk number for one seller, found by company, branch
 * and seller code.
 */
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;

namespace MelveLin.Faturamento.Modulo
{
    public class FaaFatVendedorMesaModulo : BaseModulo
    {

        public List<FaaFatVendedorMesaModel> GetVendedoresMesa(int empresa, int revenda)
        {
            var sql = "select FV.EMPRESA Empresa,\n" +
                       "FV.REVENDA Revenda, \n" +
                       "FV.VENDEDOR Vendedor, \n" +
                       "FV.MESA_ATENDIMENTO MesaAtendimento, \n" +
                       "FV.NOME Nome, \n" +
                       "FV.RECEBE_CONTATOS RecebeContatos, \n" +
                       "FV.NRO_CONTATOS NroContatos \n" +
                       "from FAT_VENDEDOR FV \n" +
                       "where FV.EMPRESA = :empresa \n" +
                       "and FV.REVENDA = :revenda \n" +
                       "and FV.FUNCAO = 'V' \n" +
                       "and coalesce(FV.INATIVO_CONSULTAS,'N') = 'N' \n" +
                       "and FV.DEPARTAMENTO \n" +
                       "in (select DP.DEPARTAMENTO \n" +
                       "from GER_DEPARTAMENTO DP\n" +
                       "where DP.EMPRESA = FV.EMPRESA \n" +
                       "and DP.REVENDA = FV.REVENDA \n" +
                       "and DP.DEPARTAMENTO = FV.DEPARTAMENTO \n" +
                       "and DP.IDENTIFICACAO = 'V') \n" +
                       "order by FV.VENDEDOR";
            // The anonymous object's fields bind the lower-case :empresa and :revenda
            // placeholders. A null INATIVO_CONSULTAS counts as active.
            return DbContext.ObterLista<FaaFatVendedorMesaModel>(sql, new { empresa, revenda });
        }

        public void PutVendedoresMesa(FaaFatVendedorMesaBaseModel dadosOrigem, int novaMesa)
        {
            var sql = "update FAT_VENDEDOR set\n" +
                        " MESA_ATENDIMENTO = :novaMesa\n" +
                        "where\n" +
                        " EMPRESA = :Empresa and\n" +
                        " REVENDA = :Revenda and\n" +
                        " VENDEDOR = :Vendedor  ";
            // The affected row count is not checked, so an unknown seller updates nothing and
            // raises no error.
            DbContext.Execute(sql, new
            {
                novaMesa,
                dadosOrigem.Empresa,
                dadosOrigem.Revenda,
                dadosOrigem.Vendedor
            });
        }
    }
}
