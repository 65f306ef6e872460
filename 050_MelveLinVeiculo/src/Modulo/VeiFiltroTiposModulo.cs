/*
 * Builds a selection list of the filter types registered for one empresa, reading CODIGO and
 * DESCRICAO from vei_filtro_tipos. A SelRegistro is configured with the query, column captions,
 * separators and the items already chosen, executed, and handed back to the caller ready to use.
 */
#region Assembly
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Veiculo;
#endregion

namespace MelveLin.Veiculo.Modulo
{
    public class VeiFiltroTiposModulo : BaseModulo
    {
        public SelRegistro SelRegistroFiltroTipos(SelRegistroFiltroTiposModel pFiltro, bool multiplaEscolha = true)
        {
            // Empresa is written into the SQL text instead of being bound as a parameter. ORDER BY
            // 2 sorts by DESCRICAO, the second selected column.
            var sql = $@"select CODIGO, DESCRICAO  from vei_filtro_tipos  
                         where EMPRESA = {pFiltro.Empresa}
                         ORDER BY 2";

            var cmd = new SelRegistro();
            {
                cmd.fChaveTipoString = false;
                cmd.fCampoChave = "Código";
                cmd.fCampoDescricao = "Descrição";
                cmd.fSeparadorCampo = ",";
                cmd.fSeparadorRegistro = ";";
                cmd.fCommandText = sql;
                cmd.Colunas = new string[] { "Código", "Descrição" };
                cmd.fIndice = 0;
                // Multiple choice defaults to true here. The caller's Selecionados marks the
                // entries already picked.
                cmd.fMultiplaEscolha = multiplaEscolha;
                cmd.fSelecionados = pFiltro.Selecionados;
            };
            // The query runs before returning, so the caller receives a SelRegistro that has
            // already executed.
            cmd.execute();
            return cmd;
        }

    }
}
