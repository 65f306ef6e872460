/*
 * Returns the chassis stored in VEI_LISTA_NEGRA for one empresa when both plate and chassis match,
 * querying through the DbContext inherited from BuscaSelRegistro.
 */
using MelveLin.Infra;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiListaNegraModulo : BuscaSelRegistro
    {
        public string ObterVeiculoListaNegra(int empresa, string placa, string chassi)
        {
            var strSql = @"select VLN.CHASSI from VEI_LISTA_NEGRA VLN
                      where VLN.EMPRESA = :empresa
                      and VLN.PLACA = :placa
                      and VLN.CHASSI = :chassi";

            return DbContext.Obter<System.String>(strSql, new { empresa = empresa, placa = placa, chassi = chassi });
        }
    }
}
