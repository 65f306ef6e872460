/*
 * Provides FIPE code lookups from VEI_FIPE, either as a configured and executed SelRegistro for a
 * picker or as one scalar code. The picker reads every row with no filter, and the filter model
 * contributes only the preselected entries. The scalar lookup runs through DbContext, not
 * SelRegistro.
 */
using System.Data.Common;
using MelveLin.Utils;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiFipeModulo : BaseModulo
    {
        public SelRegistro SelRegistroCodigoFipe(VeiFipeSelRegistroModel pFiltro, bool multiplaEscolha = false)
        {
            // There is no WHERE clause, so the whole table is offered. The three selected columns
            // line up with the three captions set below.
            var sql = @"SELECT COD_FIPE, DES_FIPE, MARCA_FIPE FROM VEI_FIPE";

            var cmd = new SelRegistro();
            {
                cmd.fChaveTipoString = false;
                cmd.fCampoChave = "Fipe";
                cmd.fCampoDescricao = "Modelo";
                // This picker uses "." between fields and "," between records, unlike the
                // filter-type picker, which uses "," and ";".
                cmd.fSeparadorCampo = ".";
                cmd.fSeparadorRegistro = ",";
                cmd.fCommandText = sql;
                cmd.Colunas = new string[] { "Fipe", "Modelo", "Marca" };
                cmd.fIndice = 0;
                // Defaults to single choice, the opposite of the filter-type picker's default.
                cmd.fMultiplaEscolha = multiplaEscolha;
                cmd.fSelecionados = pFiltro.Selecionados;
            };
            cmd.execute();
            return cmd;
        }

        public string BuscaCodigoFipe()
        {
            // The query has no filter, so it is not tied to any particular vehicle, model or
            // brand.
            return DbContext.ObterScalar<string>("select COD_FIPE from VEI_FIPE");
        }
    }
}
