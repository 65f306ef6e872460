/*
 * Answers two lookups on VEI_MODELO_COR_INTERNA for a company, model and exterior colour: whether
 * a given interior colour is registered, and how many interior colours are registered. Both build
 * SQL with the values inlined and run it as a scalar through the shared Conexao instance.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiModeloCorInternaModulo
    {
        public bool ExisteModeloCorInterna(int Empresa, string Modelo, string CorExterna, string CorInterna)
        {
            // Single quotes in each text value are doubled so the value stays one SQL string
            // literal.
            var vSql = $@"select 'S' Existe
                              from VEI_MODELO_COR_INTERNA VMI
                             where VMI.EMPRESA = {Empresa}
                               and VMI.MODELO = '{Modelo?.Replace("'", "''")}'
                               and VMI.COR_EXTERNA = '{CorExterna?.Replace("'", "''")}'
                               and VMI.COR = '{CorInterna?.Replace("'", "''")}'";
            return Conexao.GetInstance().GetScalar<string>(vSql) == "S";
        }

        public int QtdModeloCorInterna(int Empresa, string Modelo, string CorExterna)
        {
            var vSql = $@"select count(VMI.COR) Qtd
                              from VEI_MODELO_COR_INTERNA VMI
                             where VMI.EMPRESA = {Empresa}
                               and VMI.MODELO = '{Modelo?.Replace("'", "''")}'
                               and VMI.COR_EXTERNA = '{CorExterna?.Replace("'", "''")}'";
            // count(VMI.COR) skips rows whose COR is null.
            return Conexao.GetInstance().GetScalar<int>(vSql);
        }
    }
}
