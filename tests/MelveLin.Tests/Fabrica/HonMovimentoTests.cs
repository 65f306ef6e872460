/*
 * ListarHonMovimento returns the rows the recording context hands back, ordered so that a movement
 * whose status is null comes before one with a status.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.Fabrica.Lorneren.Modulo;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>The Lorneren payment history entries (HonMovimento).</summary>
    public class HonMovimentoTests
    {
        [Fact]
        public void A_movement_without_status_is_listed_first()
        {
            var contexto = ContextoGravado.Novo();
            // The rows are given in the opposite order, with P first, so only the module's
            // ordering can put the null first.
            contexto.Respostas[typeof(List<HonMovimentoModel>)] = new List<HonMovimentoModel> { new HonMovimentoModel { Status = 'P' }, new HonMovimentoModel { Status = null } };

            var lista = new HonMovimentoModulo(contexto.Contexto).ListarHonMovimento(new ParametrosPesquisaHonMovimentoModel());

            Assert.Null(lista[0].Status);
        }
    }
}
