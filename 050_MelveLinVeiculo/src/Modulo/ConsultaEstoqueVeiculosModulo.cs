/*
 * Answers a stock search by passing the criteria unchanged to
 * VeiculoCompartilhadoModulo.BuscaEstoqueIntermediario and returning its result list as is.
 */
using System.Collections.Generic;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using Microsoft.Extensions.Options;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils;

namespace MelveLin.Veiculo.Modulo
{
    public class ConsultaEstoqueVeiculosModulo : BaseModulo
    {
        public List<ResultadoBuscaEstoqueIntermediario> ConsultaEstoqueVeiculo(BuscaEstoqueIntermediario dados)
        {
            // A new shared module is created on each call rather than kept in a field.
            VeiculoCompartilhadoModulo veiculoCompartilhadoModulo = new VeiculoCompartilhadoModulo();

            return veiculoCompartilhadoModulo.BuscaEstoqueIntermediario(dados);

        }
    }
}
