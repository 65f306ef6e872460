/*
 * Stores and reads the optional items recorded for a vehicle plate in VEI_BOLSA_OPCIONAL. Writes
 * report their outcome as Portuguese status strings built from the affected row count rather than
 * returning the count. The query resolves each stored optional against the model's optional table
 * and the optional description table.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System.Net;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiBolsaOpcionalModulo : BaseModulo
    {
        public string CriaRegistroVeiBolsaOpcional(VeiBolsaOpcionalModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO VEI_BOLSA_OPCIONAL (
					EMPRESA,
					PLACA,
					MODELO,
					OPCIONAL)
					VALUES (
					:Empresa,
					:Placa,
					:Modelo,
					:Opcional)";

            // Execute's affected-row count picks the message: above zero reports success,
            // otherwise that nothing was written.
            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Removes every optional of the plate within the company; for 3 deleted rows the message
        /// starts with "3 registro(s)". Failures become a BeltaroException with status 412 whose
        /// text includes ex.ToString(), stack trace and all.
        /// </summary>
        public string ExcluiRegistrosVeiBolsaOpcionalSelecionador(int Empresa, string Placa, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM VEI_BOLSA_OPCIONAL WHERE EMPRESA = :Empresa
					AND PLACA = :Placa";
            try
            {
                var result = DbContext.Execute(sql, new
                {
                    Empresa,
                    Placa
                }, transaction);

                if (result > 0)
                    return result + " registro(s) excluído(s) com sucesso";
                else
                    return ("Nenhum registro foi excluído.");
            }
            catch (System.Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_BOLSA_OPCIONAL'." + ex.ToString(), statusCode: (int)HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Left joins keep every stored optional even when no model optional or description
        /// matches; those columns then come back null. VEI_OPCIONAL is matched on OPCIONAL alone.
        /// </summary>
        public List<ConsultaVeiculoOpcionaisResponseFinal> ConsultaVeiculoOpcionais(int Empresa, string Placa, string Modelo)
        {
            string sql = @" select  VEI_OPCIONAL_MODELO.OPCIONAL AS Opcional ,
                                 VEI_OPCIONAL.DES_OPCIONAL as DescricaoOpcional,
                                 VEI_OPCIONAL_MODELO.OPCIONAL_PUB as CodOpcional
                                        from VEI_BOLSA_OPCIONAL
	                left Join VEI_OPCIONAL_MODELO on VEI_BOLSA_OPCIONAL.EMPRESA = VEI_OPCIONAL_MODELO.EMPRESA 
                        and VEI_BOLSA_OPCIONAL.MODELO = VEI_OPCIONAL_MODELO.MODELO 
                        and VEI_BOLSA_OPCIONAL.OPCIONAL = VEI_OPCIONAL_MODELO.OPCIONAL
	                left join VEI_OPCIONAL on VEI_BOLSA_OPCIONAL.OPCIONAL = VEI_OPCIONAL.OPCIONAL 
	                            where VEI_BOLSA_OPCIONAL.EMPRESA = :Empresa 
                                    and VEI_BOLSA_OPCIONAL.PLACA = :Placa 
                                    and VEI_BOLSA_OPCIONAL.MODELO = :Modelo ";

            return DbContext.ObterLista<ConsultaVeiculoOpcionaisResponseFinal>(sql, new { Empresa, Placa, Modelo });
        }
    }
}
