/*
 * Records a cancelled service for an NRO_OS in OFI_SERVICO_CANCELADO_OS, binding the model's
 * properties to parameters, optionally inside the caller's transaction.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Data;
namespace MelveLin.Oficina.Modulo
{
    public class OfiServicoCanceladoOsModulo : BaseModulo
    {
        public string CriaRegistroOfiServicoCanceladoOs(OfiServicoCanceladoOsModel registro, IDbTransaction transaction = null)
        {
            var query = @"INSERT INTO OFI_SERVICO_CANCELADO_OS (
					EMPRESA,
					REVENDA,
					NRO_OS,
					NRO_LANCAMENTO,
					SERVICO,
					QUANTIDADE,
					VALOR,
					DTA_CANCELAMENTO,
					USUARIO,
					MOTIVO_CANCELAMENTO)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:NroLancamento,
					:Servico,
					:Quantidade,
					:Valor,
					:DtaCancelamento,
					:Usuario,
					:MotivoCancelamento)";

            // Execute's affected-row count decides the outcome: one or more rows returns the
            // success message, and zero throws BeltaroException with status 412, so a failure
            // never comes back as a string.
            if (DbContext.Execute(query, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                throw new BeltaroException("Nenhum registro foi gravado", statusCode: 412);
            }
        }
    }

}
