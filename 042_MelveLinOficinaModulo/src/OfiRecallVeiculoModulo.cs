/*
 * Marks a vehicle's recall campaign as carried out by writing a date and the user code onto the
 * matching OFI_RECALL_VEICULO row.
 */
using MelveLin.Infra.Modulos;
using System;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Holds the write path for vehicle recall rows; ConsultaRecall and
    /// RetornaRecallVeiculoSimplificado read the DATA and USUARIO_BAIXA values it sets.
    /// </summary>
    public class OfiRecallVeiculoModulo : BaseModulo
    {
        /// <summary>
        /// Atualiza a data e usuário de um recall para um veículo.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="chassi">Chassi</param>
        /// <param name="campanha">Campanha</param>
        /// <param name="data">Data</param>
        /// <param name="usuario">Usuário</param>
        public void AtualizaDataUsuarioRecallVeiculo(int empresa, int revenda, string chassi, string campanha, DateTime data, int usuario)

        {
            // The row is matched on company, dealer, campaign and chassis together. If nothing
            // matches, no row changes and no error is raised, since the result is not checked.
            string qry = @"update OFI_RECALL_VEICULO 
                                             set DATA          = :data,
                                                 USUARIO_BAIXA = :usuario
                                             where EMPRESA       = :empresa
                                               and REVENDA       = :revenda
                                               and CAMPANHA      = :campanha
                                               and CHASSI = :chassi ";
            // The values are paired with the bind variables by name, not by order, so each
            // property name must match its placeholder exactly.
            DbContext.Execute(qry, new
            {
                empresa,
                revenda,
                usuario,
                chassi,
                campanha,
                data
            });
        }
    }
}
