/*
 * Reads and writes the reservation change history of vehicles in VEI_HISTORICO_RESERVA. The query
 * joins each entry to GER_USUARIO for the user's name. It always filters by company and dealer and
 * requires at least a vehicle or a start date. When neither filter is set, or when nothing
 * matches, it throws a BeltaroException with code 412 instead of returning an empty list. New
 * entries get their ID from the table itself inside the same INSERT. Both methods accept an
 * optional transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Classe VeiHistoricoReservaModulo
    /// </summary>
    public class VeiHistoricoReservaModulo : BaseModulo
    {
        /// <summary>
        /// Construtor de VeiHistoricoReservaModulo
        /// </summary>
        public VeiHistoricoReservaModulo() : this(null) { }

        /// <summary>
        /// Construtor de VeiHistoricoReservaModulo
        /// </summary>
        /// <param name="_dbContext"></param>
        public VeiHistoricoReservaModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }


        /// <summary>
        /// Método que obtém registros de VEI_HISTORICO_RESERVA
        /// </summary>
        public List<RetornoConsultaLogReservaVeiculoModel> ObterListaVeiHistoricoReserva(ConsultaLogReservaVeiculoModel model, IDbTransaction transaction = null)
        {
            // Extra conditions are collected here and appended after the fixed EMPRESA/REVENDA
            // filter. Their parameters bind by name from the model.
            string whereSql = "";

            if (!string.IsNullOrEmpty(model.Veiculo))
                whereSql += " and VHR.VEICULO = :Veiculo";

            // DtaFinal is only read when DtaInicio is set. An end date alone adds no condition and
            // does not count as a filter.
            if (model.DtaInicio != null)
            {
                // With both dates set the range is inclusive (BETWEEN). With only a start date the
                // column must equal it exactly.
                if (model.DtaFinal != null)
                    whereSql += " and VHR.DATA_ALTERACAO BETWEEN :DtaInicio and :DtaFinal";
                else
                    whereSql += " and VHR.DATA_ALTERACAO = :DtaInicio";
            }

            // Empresa and Revenda are always applied but do not count here. At least Veiculo or
            // DtaInicio must be filled in, otherwise the query is refused with code 412.
            if (String.IsNullOrEmpty(whereSql))
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.", null, 412);

            // The inner join drops history rows whose USUARIO has no match in GER_USUARIO. Rows
            // come back ordered by EMPRESA and REVENDA only, with no further ordering inside them.
            string commandSql = String.Format(@"    select VHR.ID_HIST_RESERVA as IdHistReserva, 
                                        VHR.EMPRESA as Empresa,
                                        VHR.REVENDA as Revenda,
                                        VHR.VEICULO as Veiculo,
                                        VHR.DATA_ALTERACAO as DataAlteracao,      
                                        VHR.USUARIO as Usuario,
                                        VHR.HORAS_ACRESC as HorasAcresc,
                                        VHR.ALTERACAO as Alteracao,
                                        GU.NOME as NomeUsuario
                                   from VEI_HISTORICO_RESERVA VHR 
                             inner join GER_USUARIO GU on (GU.USUARIO = VHR.USUARIO)
                                  where VHR.EMPRESA = :Empresa
                                    and VHR.REVENDA = :Revenda
                                    " + whereSql + @"
                                  order by VHR.EMPRESA, VHR.REVENDA");

            // The whole model is the parameter source, so :Empresa, :Revenda, :Veiculo, :DtaInicio
            // and :DtaFinal bind to its properties.
            List<RetornoConsultaLogReservaVeiculoModel> list = base.DbContext.ObterLista<RetornoConsultaLogReservaVeiculoModel>(commandSql, parameters: model, transaction: transaction);

            // An empty result is turned into a 412 BeltaroException, so a returned list always has
            // at least one item.
            if (!list.Any())
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", null, 412);

            return list;
        }

        /// <summary>
        /// Método que faz inserts na tabela VEI_HISTORICO_RESERVA
        /// </summary>
        public void CriarRegistro(VeiHistoricoReservaModel model, IDbTransaction transaction = null)
        {

            // The ID_HIST_RESERVA value is one above the current maximum taken from the table itself, not a
            // caller value.
            string commandSql = @"INSERT INTO VEI_HISTORICO_RESERVA (
                                        ID_HIST_RESERVA, EMPRESA, REVENDA, 
                                        VEICULO, DATA_ALTERACAO, USUARIO, 
                                        HORAS_ACRESC, ALTERACAO) VALUES (
                                        (SELECT COALESCE(MAX(ID_HIST_RESERVA), 0) + 1 FROM VEI_HISTORICO_RESERVA),
                                        :Empresa, :Revenda, :Veiculo, :DataAlteracao, :Usuario, :HorasAcresc, :Alteracao)";

            // With an empty table COALESCE yields 0, so the first entry gets ID 1. Example: a
            // current maximum of 41 gives 42.
            base.DbContext.Execute(commandSql, model, transaction);
        }
    }
}
