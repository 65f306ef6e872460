/*
 * Returns the active interest types (ATIVO = 'S'), sorted by description.
 */
using Dapper;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiTipoInteresseModulo : BaseModulo
    {
        public List<VeiTipoInteresseModel> ObterListaVeiTipoInteresse()
        {
            string commandText = @"select TIPO_INTERESSE TipoInteresse, DESCRICAO Descricao, ATIVO Ativo
                from VEI_TIPO_INTERESSE 
                where ATIVO = 'S'
                order by DESCRICAO";

            // The query takes no parameters, so an empty object is passed.
            return DbContext.ObterLista<VeiTipoInteresseModel>(commandText, new { });
        }
    }
}
