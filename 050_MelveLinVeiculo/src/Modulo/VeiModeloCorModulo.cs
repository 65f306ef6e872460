/*
 * Answers two lookups on VEI_MODELO_COR for a company and model: whether a given colour is
 * registered, and how many colours are registered. Both inline the values into SQL and read a
 * scalar through the shared Conexao instance.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiModeloCorModulo
    {
        public bool ExisteModeloCor(int Empresa, string Modelo, string Cor)
        {
            var vSql = $@"select 'S' Existe
                              from VEI_MODELO_COR VMC
                             where VMC.EMPRESA = {Empresa}
                               and VMC.MODELO = '{Modelo?.Replace("'", "''")}'
                               and VMC.COR = '{Cor?.Replace("'", "''")}'";
            // Each matching row yields the constant 'S', so any match makes the result true.
            return Conexao.GetInstance().GetScalar<string>(vSql) == "S";
        }

        public int QtdModeloCor(int Empresa, string Modelo)
        {
            var vSql = $@"select count(VMC.COR) Qtd
                              from VEI_MODELO_COR VMC
                             where VMC.EMPRESA = {Empresa}
                               and VMC.MODELO = '{Modelo?.Replace("'", "''")}'";
            // Rows with a null COR are not counted.
            return Conexao.GetInstance().GetScalar<int>(vSql);
        }
    }
}
