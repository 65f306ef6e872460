/*
 * BraritiaJobcardModulo answers both calls from the request it receives, with no query, and echoes
 * the request's fields in the description.
 */
using MelveLin.DTO.Models.Fabrica.Braritia;
using MelveLin.Fabrica.Braritia.Modulos;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>The Braritia jobcard answers built from the request alone.</summary>
    public class BraritiaJobcardModuloTests
    {
        [Fact]
        public void One_part_and_one_travel_are_answered()
        {
            var modulo = ContextoGravado.Modulo<BraritiaJobcardModulo>(ContextoGravado.Novo().Contexto);

            var pecas = modulo.GetPartsAvailability(1, 2, "S1", new[] { new parts { partManufacturer = "M", partCode = "P1" } });
            var ordem = modulo.UpsertOrder(1, 2, new UpsertOrderRequest { Jobs = new[] { new jobDto() }, Travels = new[] { new travelDto { warrantyType = "W" } } });

            // The part fields appear as name: value pairs joined by a comma, and the order answer
            // ends with the travel's warranty type.
            Assert.Equal("partManufacturer: M, partCode: P1", pecas.response.description);
            Assert.EndsWith("warrantyType: W", ordem.response.description);
        }
    }
}
