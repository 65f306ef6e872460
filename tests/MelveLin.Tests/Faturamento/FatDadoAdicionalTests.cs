/*
 * Calls AlteraRegistroFatDadoAdicional on a recorded context. It then reads the first bound
 * parameter back as a FatDadoAdicionalModel, which shows that the update binds the new model's
 * UfEntrega and not the empty base model.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using Xunit;

namespace MelveLin.Tests.Faturamento
{
    /// <summary>The additional data of an invoice (FAT_DADO_ADICIONAL).</summary>
    public class FatDadoAdicionalTests
    {
        [Fact]
        public void The_update_writes_the_delivery_state_of_the_new_data()
        {
            var contexto = ContextoGravado.Novo();

            new FatDadoAdicionalModulo(contexto.Contexto).AlteraRegistroFatDadoAdicional(new FatDadoAdicionalModel { UfEntrega = "SP" }, new FatDadoAdicionalBaseModel());

            Assert.Equal("SP", ((FatDadoAdicionalModel)contexto.Parametros[0]).UfEntrega);
        }
    }
}
